/*
 * Hosts the web program for tests on its own PostgreSQL database and temp working directory, and
 * one instance is shared by every test class in the "api" collection. The constructor prepares the
 * directory, starts the host once, then runs the seed script. LoginAsync hands out authenticated
 * clients, and Dispose stops the host and drops the database. The working directory is
 * process-wide state, so relative paths in tests resolve inside it.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Mvc.Testing;
using Npgsql;
using Xunit;

namespace PMIS.Tests
{
    // Hosts the program on a fresh PostgreSQL database of its own, in a working directory of its own,
    // with seed.sql loaded as README says.
    public class PmisFactory : WebApplicationFactory<Program>
    {
        public const string Admin = "admin", AdminPassword = "admin";
        /// <summary>
        /// Climbs five directories from the test output directory to the API project, which
        /// supplies the content root, the .xlsx templates and seed.sql.
        /// </summary>
        static readonly string ApiDir = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../PMIS.APIService"));
        /// <summary>
        /// Twelve lowercase hex digits after a fixed prefix make a valid unquoted PostgreSQL
        /// identifier, which the DROP in Dispose relies on.
        /// </summary>
        public string Database { get; } = "pmis_test_" + Guid.NewGuid().ToString("N").Substring(0, 12);
        public string Connection => "Host=localhost;Port=5432;Database=" + Database + ";Username=postgres;Password=postgres";

        public PmisFactory()
        {
            var dir = Path.Combine(Path.GetTempPath(), Database);
            Directory.CreateDirectory(dir);
            // Each .xlsx keeps its relative place under the API project when copied into the
            // working directory.
            foreach (var template in Directory.GetFiles(ApiDir, "*.xlsx", SearchOption.AllDirectories))
            {
                var target = Path.Combine(dir, Path.GetRelativePath(ApiDir, template));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(template, target, true);
            }
            Directory.SetCurrentDirectory(dir);
            File.WriteAllText("connection.setting", Connection);
            // Creating and disposing a client starts the host. The factory issues no CREATE
            // DATABASE itself, so seeding waits until after that first start.
            CreateClient().Dispose();
            using var db = new NpgsqlConnection(Connection);
            db.Open();
            new NpgsqlCommand(File.ReadAllText(Path.Combine(ApiDir, "seed.sql")), db).ExecuteNonQuery();
        }

        // The test server has no remote address; Login records the caller's, as a real connection has one.
        protected override void ConfigureWebHost(IWebHostBuilder builder) => builder.UseContentRoot(ApiDir)
            .ConfigureServices(s => s.AddSingleton<IStartupFilter, LoopbackAddress>());

        class LoopbackAddress : IStartupFilter
        {
            public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) => app =>
            {
                // Added before next(app) runs, so this middleware comes ahead of the program's own
                // pipeline.
                app.Use((context, nextMiddleware) => { context.Connection.RemoteIpAddress = IPAddress.Loopback; return nextMiddleware(); });
                next(app);
            };
        }

        /// <summary>
        /// Each call returns a fresh client carrying the bearer token, together with the whole
        /// login response.
        /// </summary>
        public async Task<(HttpClient client, JsonElement login)> LoginAsync(string user = Admin, string password = AdminPassword)
        {
            var client = CreateClient();
            var response = await client.PostAsJsonAsync("/api/User/Login", new { Username = user, Password = password, SoftwareID = 1 });
            Assert.Equal(200, (int)response.StatusCode);
            var login = await response.Content.ReadFromJsonAsync<JsonElement>();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", login.GetProperty("token").GetString());
            return (client, login);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Pooled connections hold sessions open, so they are cleared first and FORCE ends any
            // that remain. The drop runs from the postgres database because a database cannot be
            // dropped from a session on itself.
            NpgsqlConnection.ClearAllPools();
            using var db = new NpgsqlConnection("Host=localhost;Port=5432;Database=postgres;Username=postgres;Password=postgres");
            db.Open();
            new NpgsqlCommand("DROP DATABASE IF EXISTS " + Database + " WITH (FORCE)", db).ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Every class marked [Collection("api")] gets the same PmisFactory, so their tests see one
    /// database.
    /// </summary>
    [CollectionDefinition("api")]
    public class ApiCollection : ICollectionFixture<PmisFactory> { }
}
