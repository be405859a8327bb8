using System;
using System.Data;
using System.Data.SqlClient;

namespace PMIS.Domain
{
    /// <summary>
    /// Runs parameterised T-SQL from a QueryBuilder. Each call opens and disposes its own
    /// connection built from the stored connection string.
    /// </summary>
    public class SQLCommandHelper
    {

        SqlConnection Cnt;

        string _ConnectionString;
        //Constructor that receives a string as a Connection String.
        public SQLCommandHelper(string ConnectionString)
        {

            _ConnectionString = ConnectionString;

        }

        //constructor that receives a SqlConnection Object.
        public SQLCommandHelper(SqlConnection SQLCnt)
        {

            // Only the connection string is taken for the queries. Each call opens a separate
            // connection from it.
            Cnt = SQLCnt;
            _ConnectionString = SQLCnt.ConnectionString;

        }


        //Query execution method. We receive a query builder holding the
        //SQL Sentence to execute and its parameters.
        public DataTable ExecuteQuery(QueryBuilder TsqlQuery)
        {


            try
            {
                using (SqlConnection Conn = new SqlConnection())
                {
                    //Create and open connection to the DB.
                    Conn.ConnectionString = _ConnectionString;
                    Conn.Open();

                    //Create the command to execute.
                    using (var Cmd = new SqlCommand())
                    {

                        Cmd.Parameters.Clear();
                        Cmd.Connection = Conn;
                        Cmd.CommandText = TsqlQuery.QueryStr;


                        //Load the parameters to the SQLCommand Object.
                        foreach (var item in TsqlQuery.GetParameter())
                        {
                            // AddWithValue infers the SQL type from the .NET type of each value.
                            Cmd.Parameters.AddWithValue(item.Key, item.Value);
                        }


                        DataTable dt = new DataTable();
                        // Load reads the whole result set into memory before returning.
                        dt.Load(Cmd.ExecuteReader());

                        Cmd.Dispose();
                        return dt;
                    }
                }

            }
            catch (Exception)
            {

                // Any failure returns null, while a query with no rows returns an empty table.
                // Callers must tell these apart.
                return null;
            }
        }

        //Method to Execute insert, delete or update using the SQLCommand Object
        public bool ExecuteNonQuery(QueryBuilder TsqlQuery)
        {

            try
            {

                using (SqlConnection Conn = new SqlConnection())
                {


                    //Create and open connection to the DB.
                    Conn.ConnectionString = _ConnectionString;
                    Conn.Open();



                    //Create the command to execute.
                    using (var Cmd = new SqlCommand())
                    {
                        Cmd.Parameters.Clear();
                        Cmd.Connection = Conn;
                        Cmd.CommandText = TsqlQuery.QueryStr;


                        //Load the parameters to the SQLCommand Object.
                        foreach (var item in TsqlQuery.GetParameter())
                        {
                            Cmd.Parameters.AddWithValue(item.Key, item.Value);
                        }

                        Cmd.ExecuteNonQuery();
                        Cmd.Dispose();
                        return true;
                    }

                }

            }
            catch (Exception)
            {

                // Any failure returns false. True does not say how many rows were affected.
                return false;
            }



        }



    }
}
