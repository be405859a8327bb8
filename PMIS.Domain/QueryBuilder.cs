/*
 * Carries one SQL statement together with its named parameters. A caller sets QueryStr and calls
 * AddParameter once per value, and a consumer then reads back both the text and the live parameter
 * list in insertion order.
 */
using System.Collections.Generic;

namespace PMIS.Domain
{
    public class QueryBuilder
    {
        public string QueryStr;
        private List<KeyValuePair<string, object>> Parameters;

        public QueryBuilder()
        {
            Parameters = new List<KeyValuePair<string, object>>();
        }

        public void AddParameter(string key, object value)
        {

            Parameters.Add(new KeyValuePair<string, object>(key, value));

        }

        public List<KeyValuePair<string, object>> GetParameter()
        {
            return Parameters;
        }
    }
}
