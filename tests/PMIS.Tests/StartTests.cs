/*
 * Smoke tests for the hosted API through the shared factory: the health text, login and the token
 * it hands out, changing a password, and the server's date in the Persian calendar. The password
 * test changes the administrator's password and then sets it back, because the other tests in the
 * collection log in as admin/admin against the same server.
 */
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Xunit;

namespace PMIS.Tests
{
    [Collection("api")]
    public class StartTests
    {
        private readonly PmisFactory _factory;
        /// <summary>
        /// xUnit injects the factory for the "api" collection, so every test in that collection
        /// reuses one hosted server and its data, and those tests do not run in parallel with each
        /// other.
        /// </summary>
        public StartTests(PmisFactory factory) { _factory = factory; }

        [Fact]
        public async Task HealthCheck_answers_with_the_version_from_PortalConfig()
        {
            var text = await _factory.CreateClient().GetStringAsync("/checkservice");
            Assert.StartsWith("Service has been start successfully :). Service version:1.0.0", text);
        }

        [Fact]
        public async Task Login_gives_a_token_that_opens_Authorize_endpoints_and_refuses_a_wrong_password()
        {
            var anonymous = _factory.CreateClient();
            // A plain client from the factory carries no login, so an endpoint that needs
            // authorization answers 401.
            Assert.Equal(HttpStatusCode.Unauthorized, (await anonymous.GetAsync("/api/Area")).StatusCode);
            var wrong = await anonymous.PostAsJsonAsync("/api/User/Login", new { Username = "admin", Password = "nope", SoftwareID = 1 });
            Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);
            // The credentials are correct but SoftwareID is 2, and the login is still refused with
            // 400, so the software ID is part of the check.
            var noSoftware = await anonymous.PostAsJsonAsync("/api/User/Login", new { Username = "admin", Password = "admin", SoftwareID = 2 });
            Assert.Equal(HttpStatusCode.BadRequest, noSoftware.StatusCode);

            var (client, login) = await _factory.LoginAsync();
            // The login body carries the user's GUID, the same fixed administrator GUID the other
            // tests pass as UserGUID.
            Assert.Equal("11111111-1111-1111-1111-111111111111", login.GetProperty("guid").GetString());
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/api/Area")).StatusCode);
        }

        [Fact]
        public async Task ChangePassword_checks_the_old_password_and_sets_the_new_one()
        {
            var (client, _) = await _factory.LoginAsync();
            var guid = "11111111-1111-1111-1111-111111111111";
            Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync($"/api/User/ChangePassword/{guid}/wrong/other")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync($"/api/User/ChangePassword/{guid}/admin/other")).StatusCode);
            var old = await _factory.CreateClient().PostAsJsonAsync("/api/User/Login", new { Username = "admin", Password = "admin", SoftwareID = 1 });
            Assert.Equal(HttpStatusCode.BadRequest, old.StatusCode);
            // Logging in with "other" proves the change took effect; the last call restores
            // "admin" so later logins against the shared server still work.
            await _factory.LoginAsync("admin", "other");
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync($"/api/User/ChangePassword/{guid}/other/admin")).StatusCode);
        }

        [Fact]
        public async Task GetDate_returns_todays_Persian_date()
        {
            var (client, _) = await _factory.LoginAsync();
            var pc = new System.Globalization.PersianCalendar();
            var today = System.DateTime.Now;
            var expected = $"{pc.GetYear(today):0000}/{pc.GetMonth(today):00}/{pc.GetDayOfMonth(today):00}";
            Assert.Equal(expected, await client.GetFromJsonAsync<string>("/api/General/GetDate"));
        }
    }
}
