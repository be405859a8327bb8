/*
 * Drives the identity and access endpoints end to end over HTTP: users, roles, software, forms,
 * operations, menu groups, menus, user types, the links between them, and the operation check that
 * guards one endpoint. Each test logs in through the injected factory and builds its own rows.
 * Their names carry an eight-character tag cut from a new GUID, so tests sharing one database
 * never match each other's rows. The helpers at the end wrap the common requests: PostOk and
 * PostId assert a 200, and PostJson and GetJson send paging, filter and sort options as request
 * headers rather than in the query string. CreateUserAsync links each new user to software 1 so it
 * can log in, and one test writes activity rows straight into the database over Npgsql using the
 * factory's connection string.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Npgsql;
using Xunit;

namespace PMIS.Tests
{
    // Identity, access and menus (Login and ChangePassword are in StartTests).
    [Collection("api")]
    public class IdentityTests
    {
        /// <summary>
        /// Handed in by xUnit; it supplies logged-in clients, anonymous clients and the connection
        /// string that the activity test writes through.
        /// </summary>
        private readonly PmisFactory _factory;
        public IdentityTests(PmisFactory factory) { _factory = factory; }

        /// <summary>
        /// Sent as UserGUID in every ChangeRoleSoftwareMenu request in this class; no assert here
        /// depends on what the server does with it.
        /// </summary>
        const string AdminGuid = "11111111-1111-1111-1111-111111111111";
        /// <summary>
        /// The exact body the server returns when an operation check refuses the caller. It is
        /// compared with Assert.Equal, so any change to the server's wording breaks both permission
        /// tests.
        /// </summary>
        const string Refused = "شما مجاز به انجام این عملیات نمی باشید.";

        // ---------- one test a job ----------

        [Fact]
        public async Task User_create_read_update_delete_with_filter_and_paging()
        {
            // Both users share one tag, so filtering on it matches exactly these two. With
            // pageSize 1 and TakeIndex 1 the server still reports totalCount 2 but returns one
            // row, and the assert expects Bahar, the second of the two. Across this class the
            // asserts treat TakeIndex as a count of rows skipped, not a page number.
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var (guid, login) = await CreateUserAsync(client, tag, "Ali");
            var (bahar, baharLogin) = await CreateUserAsync(client, tag, "Bahar");

            var page = await GetJson(client, "/api/User", ("filter", tag), ("pageSize", "1"), ("TakeIndex", "1"));
            Assert.Equal(2, page.GetProperty("totalCount").GetInt32());
            Assert.Equal("Bahar", page.GetProperty("data").EnumerateArray().Single().GetProperty("name").GetString());

            // GetUserInfo echoes the login under userID and blanks the password. An unknown GUID
            // gets 400, not 404.
            var info = await client.GetFromJsonAsync<JsonElement>($"/api/User/GetUserInfo/{guid}");
            Assert.Equal(login, info.GetProperty("userID").GetString());
            Assert.Equal("", info.GetProperty("password").GetString());
            Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync($"/api/User/GetUserInfo/{Guid.NewGuid()}")).StatusCode);

            // Password is sent empty. The duplicate-user test below shows that an empty password
            // leaves the stored one in place, so only the name changes here.
            var put = await client.PutAsJsonAsync($"/api/User/{guid}", new { GUID = guid, UserID = login, Name = "Ali2", Family = "F", UserTypeID = 3, Password = "", isActive = true });
            Assert.Equal(HttpStatusCode.OK, put.StatusCode);
            Assert.Equal("Ali2", (await client.GetFromJsonAsync<JsonElement>($"/api/User/{guid}")).GetProperty("name").GetString());

            // only the administrator writes accounts
            var (ali, _) = await _factory.LoginAsync(login, "pw");
            // Ali logged in with "pw", the password CreateUserAsync sets. Every account write,
            // including Bahar's project list, is refused with 400 rather than 403.
            Assert.Equal(HttpStatusCode.BadRequest, (await ali.PutAsJsonAsync($"/api/User/{bahar}", new { GUID = bahar, UserID = baharLogin, Name = "B", Family = "F", UserTypeID = 1, Password = "", isActive = true })).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await ali.DeleteAsync($"/api/User/{bahar}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await ali.PostAsJsonAsync("/api/User", new { UserID = "boss" + tag, Name = "Boss", Family = tag, UserTypeID = 1, Password = "pw", isActive = true })).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await ali.PostAsJsonAsync("/api/User/ChangeUserProjects", new { UserGUID = bahar, SoftwareID = 1, ProjectGUIDs = new string[0] })).StatusCode);

            // Deleting Ali leaves Bahar as the only row under the tag, so totalCount drops from 2
            // to 1.
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/User/{guid}")).StatusCode);
            Assert.Equal(1, (await GetJson(client, "/api/User", ("filter", tag))).GetProperty("totalCount").GetInt32());
        }

        /// <summary>
        /// ChangeUserProjects replaces the project set of one user and one software. Traced:
        /// software 1 gets {p1, p2}, the new software gets {p1}, then software 1 gets {p2}.
        /// Software 1 ends as {p2} and the new software still holds {p1}, which shows the third
        /// call left the other software's rows alone.
        /// </summary>
        [Fact]
        public async Task UserProjects_replaces_the_projects_of_one_software_only()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var (user, _) = await CreateUserAsync(client, tag, "P");
            var p1 = await CreateProjectAsync(client, tag + " one");
            var p2 = await CreateProjectAsync(client, tag + " two");
            // This name has a space after "Soft", unlike NewSoftwareAsync's "Soft"+tag, so the
            // lookup below repeats the same spaced name.
            await PostOk(client, "/api/Software", new { Name = "Soft " + tag });
            var software2 = await SoftwareIdAsync(client, "Soft " + tag);

            await PostOk(client, "/api/User/ChangeUserProjects", new { UserGUID = user, SoftwareID = 1, ProjectGUIDs = new[] { p1, p2 } });
            await PostOk(client, "/api/User/ChangeUserProjects", new { UserGUID = user, SoftwareID = software2, ProjectGUIDs = new[] { p1 } });
            await PostOk(client, "/api/User/ChangeUserProjects", new { UserGUID = user, SoftwareID = 1, ProjectGUIDs = new[] { p2 } });

            // The user-project read returns bare GUID arrays, compared in order; each software
            // holds one project here, so order can't vary.
            Assert.Equal(new[] { p2 }, await client.GetFromJsonAsync<Guid[]>($"/api/User/UserProjects/{user}/1"));
            Assert.Equal(new[] { p1 }, await client.GetFromJsonAsync<Guid[]>($"/api/User/UserProjects/{user}/{software2}"));
        }

        /// <summary>
        /// Groups and menus are created out of sort order (B before A, b2 before b1), so the
        /// asserts show the server sorts by SortedItem and not by insert order. The "hidden" menu
        /// goes only to otherRole, which the user never gets, so it must not appear under group A.
        /// </summary>
        [Fact]
        public async Task UserMenu_builds_the_tree_of_the_users_roles_sorted_with_the_dashboard_for_PMIS_only()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var (user, _) = await CreateUserAsync(client, tag, "M");
            var role = await CreateRoleAsync(client, 1, "R" + tag);
            var otherRole = await CreateRoleAsync(client, 1, "O" + tag);
            var groupB = await PostId(client, "/api/SoftwareMenuGroup", new { SoftwareID = 1, Name = "B" + tag, EnglishName = "B", SortedItem = 2, RouteURL = "/b", Icon = "ib" });
            var groupA = await PostId(client, "/api/SoftwareMenuGroup", new { SoftwareID = 1, Name = "A" + tag, EnglishName = "A", SortedItem = 1, RouteURL = "/a", Icon = "ia" });
            var b2 = await PostId(client, "/api/SoftwareMenu", new { SoftwareMenuGroupID = groupB, Name = "b2", RouteURL = "/b/2", SortedItem = 2 });
            var b1 = await PostId(client, "/api/SoftwareMenu", new { SoftwareMenuGroupID = groupB, Name = "b1", RouteURL = "/b/1", SortedItem = 1 });
            var a1 = await PostId(client, "/api/SoftwareMenu", new { SoftwareMenuGroupID = groupA, Name = "a1", RouteURL = "/a/1", SortedItem = 1 });
            var hidden = await PostId(client, "/api/SoftwareMenu", new { SoftwareMenuGroupID = groupA, Name = "hidden", RouteURL = "/a/h", SortedItem = 2 });
            // Links each of the three menus to the user's role one request at a time, because each
            // ChangeRoleSoftwareMenu call names a single menu.
            foreach (var menu in new[] { b2, b1, a1 })
                await PostOk(client, "/api/SoftwareMenu/ChangeRoleSoftwareMenu", new { UserGUID = AdminGuid, RoleIDs = new[] { role }, SoftwareID = 1, SoftwareMenuID = menu });
            await PostOk(client, "/api/SoftwareMenu/ChangeRoleSoftwareMenu", new { UserGUID = AdminGuid, RoleIDs = new[] { otherRole }, SoftwareID = 1, SoftwareMenuID = hidden });
            // The user holds only this one fresh role, which is why the tree can be asserted
            // exactly, with no groups left by other tests.
            await PostOk(client, "/api/UserRole", new { UserGUID = user, RoleIDs = new[] { role } });

            // Expected tree: "/dashboard" first, then the groups by SortedItem (A=1, B=2), then
            // within B the children b1 before b2. Group A shows only a1.
            var nav = (await client.GetFromJsonAsync<JsonElement>($"/api/User/GetAllForMenu/{user}/1")).GetProperty("data").EnumerateArray().ToList();
            Assert.Equal(new[] { "/dashboard", "/a", "/b" }, nav.Select(n => n.GetProperty("url").GetString()));
            Assert.Equal(new[] { "/a/1" }, nav[1].GetProperty("children").EnumerateArray().Select(c => c.GetProperty("url").GetString()));
            Assert.Equal(new[] { "/b/1", "/b/2" }, nav[2].GetProperty("children").EnumerateArray().Select(c => c.GetProperty("url").GetString()));

            // For a brand-new software the user has no menus, and the data array is empty with no
            // dashboard entry; only software 1 gets the dashboard here.
            var other = (await client.GetFromJsonAsync<JsonElement>($"/api/User/GetAllForMenu/{user}/{await NewSoftwareAsync(client, tag)}")).GetProperty("data");
            Assert.Equal(0, other.GetArrayLength());
        }

        /// <summary>
        /// The three seeded descriptions start with letters that don't follow their timestamps, so
        /// date order and description order differ and the two sorted asserts can tell them apart.
        /// </summary>
        [Fact]
        public async Task UserActivity_lists_the_log_with_filter_sort_and_paging()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var (user, login) = await CreateUserAsync(client, tag, "Act");
            var form = await PostId(client, "/api/SoftwareForm", new { Name = "F" + tag, SoftwareID = 1 });
            var operation = await PostId(client, "/api/SoftwareOperation", new { Name = "O" + tag, SoftwareFormID = form });
            // No endpoint writes UserActivities (SetActivity is a no-op): the rows are written here as the log would hold them.
            using (var db = new NpgsqlConnection(_factory.Connection))
            {
                db.Open();
                // One statement inserts three rows: the user's row, picked by login, cross-joined
                // with three (timestamp, description) pairs. The operation ID and the login are
                // written into the SQL text; both are values this test created.
                new NpgsqlCommand($@"INSERT INTO auth.""UserActivities"" (""UserID"", ""SoftwareOperationID"", ""IPAddress"", ""gDate"", ""sDate"", ""sTime"", ""Description"", ""isSuccess"")
                    SELECT ""ID"", {operation}, '127.0.0.1', d, '1403/10/12', '10:00', t, true FROM ""Auth"".""Users"",
                    (VALUES (timestamp '2025-01-01', 'b login'), (timestamp '2025-01-02', 'c report viewed'), (timestamp '2025-01-03', 'a logout')) v(d, t)
                    WHERE ""UserID"" = '{login}'", db).ExecuteNonQuery();
            }
            // Local function that reads the descriptions of the data array in the order the server
            // returned them.
            string[] Descriptions(JsonElement j) => j.GetProperty("data").EnumerateArray().Select(a => a.GetProperty("description").GetString()).ToArray();

            var url = $"/api/User/UserActivities/{user}";
            // With no sort header the log comes newest gDate first: "a logout" (third timestamp),
            // then "c report viewed", then "b login".
            Assert.Equal(new[] { "a logout", "c report viewed", "b login" }, Descriptions(await GetJson(client, url)));
            // Sorted by Description ascending the order is a, b, c. Skipping one row and taking
            // two leaves "b login" and "c report viewed".
            Assert.Equal(new[] { "b login", "c report viewed" }, Descriptions(await GetJson(client, url, ("sortColumnName", "Description"), ("sortOrder", "asc"), ("pageSize", "2"), ("TakeIndex", "1"))));
            // The filter "log" matches "b login" and "a logout" but not "c report viewed", giving
            // totalCount 2.
            var filtered = await GetJson(client, url, ("filter", "log"));
            Assert.Equal(2, filtered.GetProperty("totalCount").GetInt32());
            // An unknown user GUID yields an empty page with totalCount 0, not an error status.
            Assert.Equal(0, (await GetJson(client, $"/api/User/UserActivities/{Guid.NewGuid()}")).GetProperty("totalCount").GetInt32());
        }

        /// <summary>
        /// A UserRole post without ProjectGUIDs grants the role overall; with them it grants the
        /// role for each listed project. r2 is granted for the project whose subject is the tag, so
        /// its row reports projectName equal to the tag.
        /// </summary>
        [Fact]
        public async Task UserRole_grants_per_project_or_overall_lists_and_revokes()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var (user, login) = await CreateUserAsync(client, tag, "Role");
            var r1 = await CreateRoleAsync(client, 1, "R1" + tag);
            var r2 = await CreateRoleAsync(client, 1, "R2" + tag);
            var project = await CreateProjectAsync(client, tag);

            await PostOk(client, "/api/UserRole", new { UserGUID = user, RoleIDs = new[] { r1 } });
            await PostOk(client, "/api/UserRole", new { UserGUID = user, RoleIDs = new[] { r2 }, ProjectGUIDs = new[] { project } });
            var all = (await PostJson(client, "/api/UserRole/GetAllUserRole", new { UserID = login })).GetProperty("payload").EnumerateArray().ToList();
            Assert.Equal(2, all.Count);
            Assert.Equal(tag, all.Single(r => r.GetProperty("roleID").GetInt32() == r2).GetProperty("projectName").GetString());

            // Filtering on RoleID r1 returns the single overall row, and its id feeds the delete
            // that leaves totalCount 1.
            var one = await PostJson(client, "/api/UserRole/GetAllUserRole", new { UserID = login, RoleID = r1 });
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/UserRole/{one.GetProperty("payload")[0].GetProperty("id").GetInt32()}")).StatusCode);
            Assert.Equal(1, (await PostJson(client, "/api/UserRole/GetAllUserRole", new { UserID = login })).GetProperty("totalCount").GetInt32());
        }

        /// <summary>
        /// A UserOperation post with Granted false still stores a row, so grants and denials are
        /// both listed and both counted.
        /// </summary>
        [Fact]
        public async Task UserOperation_grants_and_denies_lists_and_removes_and_needs_a_token()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var (user, login) = await CreateUserAsync(client, tag, "Op");
            var form = await PostId(client, "/api/SoftwareForm", new { Name = "F" + tag, SoftwareID = 1 });
            var o1 = await PostId(client, "/api/SoftwareOperation", new { Name = "O1" + tag, SoftwareFormID = form });
            var o2 = await PostId(client, "/api/SoftwareOperation", new { Name = "O2" + tag, SoftwareFormID = form });

            var anonymous = _factory.CreateClient();
            // The anonymous client has no token and gets 401, while refusals by the operation
            // check elsewhere in this class come back as 400.
            Assert.Equal(HttpStatusCode.Unauthorized, (await anonymous.PostAsJsonAsync("/api/UserOperation", new { UserGUID = user, SoftwareOperationIDs = new[] { o1 }, Granted = true })).StatusCode);
            await PostOk(client, "/api/UserOperation", new { UserGUID = user, SoftwareOperationIDs = new[] { o1 }, Granted = true });
            await PostOk(client, "/api/UserOperation", new { UserGUID = user, SoftwareOperationIDs = new[] { o2 }, Granted = false });
            var list = await PostJson(client, "/api/UserOperation/GetAllUserOperation", new { UserID = login, SoftwareFormID = form });
            Assert.Equal(2, list.GetProperty("totalCount").GetInt32());
            // Filtering on operation o2 returns the denial row alone, and that row carries the
            // form's name joined in.
            var denied = (await PostJson(client, "/api/UserOperation/GetAllUserOperation", new { UserID = login, SoftwareOperationID = o2 })).GetProperty("payload")[0];
            Assert.False(denied.GetProperty("granted").GetBoolean());
            Assert.Equal("F" + tag, denied.GetProperty("softwareFormName").GetString());

            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/UserOperation/{denied.GetProperty("id").GetInt32()}")).StatusCode);
            Assert.Equal(1, (await PostJson(client, "/api/UserOperation/GetAllUserOperation", new { UserID = login })).GetProperty("totalCount").GetInt32());
        }

        /// <summary>
        /// The user is created with linkSoftware false, and LoginRaw always asks for software 1.
        /// The first login is refused, posting the link lets it through, and deleting the link row
        /// refuses it again.
        /// </summary>
        [Fact]
        public async Task UserSoftware_link_is_what_lets_a_user_log_in_to_a_software()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var (user, login) = await CreateUserAsync(client, tag, "Sw", linkSoftware: false);
            Assert.Equal(HttpStatusCode.BadRequest, (await LoginRaw(login)).StatusCode);

            await PostOk(client, "/api/UserSoftware", new { UserGUID = user, SoftwareIDs = new[] { 1 } });
            Assert.Equal(HttpStatusCode.OK, (await LoginRaw(login)).StatusCode);
            // Guid.Empty as UserGUID is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("/api/UserSoftware", new { UserGUID = Guid.Empty, SoftwareIDs = new[] { 1 } })).StatusCode);

            var link = (await PostJson(client, "/api/UserSoftware/GetAllUserSoftware", new { UserID = login, SoftwareID = 1 })).GetProperty("payload").EnumerateArray().Single();
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/UserSoftware/{link.GetProperty("id").GetInt32()}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await LoginRaw(login)).StatusCode);
        }

        /// <summary>
        /// The roles live on a fresh software, so the counts cover only them. Beta is created
        /// before Alpha, yet offset 1 holds Beta, so the list does not come back in ascending
        /// insert order.
        /// </summary>
        [Fact]
        public async Task Role_crud_list_filter_and_combo_by_software()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var software = await NewSoftwareAsync(client, tag);
            var r1 = await CreateRoleAsync(client, software, "Beta" + tag);
            await CreateRoleAsync(client, software, "Alpha" + tag);

            var page = await PostJson(client, "/api/Role/GetAll", new { SoftwareID = software }, ("pageSize", "1"), ("TakeIndex", "1"));
            Assert.Equal(2, page.GetProperty("totalCount").GetInt32());
            Assert.Equal("Beta" + tag, page.GetProperty("payload")[0].GetProperty("name").GetString());
            Assert.Equal(1, (await PostJson(client, "/api/Role/GetAll", new { RoleName = "Alpha" + tag })).GetProperty("totalCount").GetInt32());

            Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync($"/api/Role/{r1}", new { ID = r1, Name = "Gamma" + tag, SoftwareID = software })).StatusCode);
            Assert.Equal("Gamma" + tag, (await client.GetFromJsonAsync<JsonElement>($"/api/Role/{r1}")).GetProperty("name").GetString());
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/Role/{r1}")).StatusCode);
            // Deleting ID 0 gets 400. The same holds for software, menu groups and user types
            // below.
            Assert.Equal(HttpStatusCode.BadRequest, (await client.DeleteAsync("/api/Role/0")).StatusCode);
            var combo = await client.GetFromJsonAsync<JsonElement>($"/api/Role/GetBySoftware/{software}");
            // After r1 is renamed and deleted, the software's role combo lists only Alpha.
            Assert.Equal(new[] { "Alpha" + tag }, combo.GetProperty("payload").EnumerateArray().Select(r => r.GetProperty("name").GetString()));
        }

        /// <summary>
        /// Two roles times two operations gives four rows from one post. Each role then holds two
        /// operations and each operation two roles.
        /// </summary>
        [Fact]
        public async Task RoleOperation_grants_each_operation_to_each_role_once_lists_and_removes()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var r1 = await CreateRoleAsync(client, 1, "R1" + tag);
            var r2 = await CreateRoleAsync(client, 1, "R2" + tag);
            var form = await PostId(client, "/api/SoftwareForm", new { Name = "F" + tag, SoftwareID = 1 });
            var o1 = await PostId(client, "/api/SoftwareOperation", new { Name = "O1" + tag, SoftwareFormID = form });
            var o2 = await PostId(client, "/api/SoftwareOperation", new { Name = "O2" + tag, SoftwareFormID = form });

            // Every pairing is written: (r1,o1), (r1,o2), (r2,o1), (r2,o2).
            await PostOk(client, "/api/RoleOperation", new { RoleIDs = new[] { r1, r2 }, SoftwareOperationIDs = new[] { o1, o2 } });
            // nothing new to add: the code answers 400
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("/api/RoleOperation", new { RoleIDs = new[] { r1 }, SoftwareOperationIDs = new[] { o1 } })).StatusCode);
            var ofR1 = await PostJson(client, "/api/RoleOperation/GetAllRoleOperation", new { RoleID = r1 });
            Assert.Equal(2, ofR1.GetProperty("totalCount").GetInt32());
            // Two roles hold o2, so totalCount is 2. Skipping one row with a page size of 1 leaves
            // R2's row.
            var page = await PostJson(client, "/api/RoleOperation/GetAllRoleOperation", new { SoftwareOperationID = o2 }, ("pageSize", "1"), ("TakeIndex", "1"));
            Assert.Equal(2, page.GetProperty("totalCount").GetInt32());
            Assert.Equal("R2" + tag, page.GetProperty("payload")[0].GetProperty("roleName").GetString());

            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/RoleOperation/{ofR1.GetProperty("payload")[0].GetProperty("id").GetInt32()}")).StatusCode);
            Assert.Equal(1, (await PostJson(client, "/api/RoleOperation/GetAllRoleOperation", new { RoleID = r1 })).GetProperty("totalCount").GetInt32());
        }

        /// <summary>
        /// total is read after the new software is created, so it includes it. Tests in one xUnit
        /// collection run one at a time, which keeps total - 1 exact after the delete.
        /// </summary>
        [Fact]
        public async Task Software_crud_and_paging()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var id = await NewSoftwareAsync(client, tag);
            var total = (await GetJson(client, "/api/Software")).GetProperty("totalCount").GetInt32();
            var page = await GetJson(client, "/api/Software", ("pageSize", "1"), ("TakeIndex", "1"));
            Assert.Equal(total, page.GetProperty("totalCount").GetInt32());
            // Paging changes only the payload, which holds one row; totalCount stays the full
            // count.
            Assert.Equal(1, page.GetProperty("payload").GetArrayLength());

            Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync($"/api/Software/{id}", new { ID = id, Name = "Renamed" + tag })).StatusCode);
            Assert.Equal("Renamed" + tag, (await client.GetFromJsonAsync<JsonElement>($"/api/Software/{id}")).GetProperty("name").GetString());
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/Software/{id}")).StatusCode);
            Assert.Equal(total - 1, (await GetJson(client, "/api/Software")).GetProperty("totalCount").GetInt32());
            Assert.Equal(HttpStatusCode.BadRequest, (await client.DeleteAsync("/api/Software/0")).StatusCode);
        }

        /// <summary>
        /// The forms sit on a fresh software. The combo expects Bills before Orders although Orders
        /// was created first.
        /// </summary>
        [Fact]
        public async Task SoftwareForm_crud_filter_and_combo_by_software()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var software = await NewSoftwareAsync(client, tag);
            var f1 = await PostId(client, "/api/SoftwareForm", new { Name = "Orders" + tag, SoftwareID = software });
            await PostId(client, "/api/SoftwareForm", new { Name = "Bills" + tag, SoftwareID = software });

            var found = await PostJson(client, "/api/SoftwareForm/GetAll", new { SoftwareFormName = "Orders" + tag, SoftwareID = software });
            // The name filter with SoftwareID returns only f1, whose id matches the one PostId got
            // back.
            Assert.Equal(f1, found.GetProperty("payload").EnumerateArray().Single().GetProperty("id").GetInt32());
            var combo = await client.GetFromJsonAsync<JsonElement>($"/api/SoftwareForm/GetBySoftware/{software}");
            Assert.Equal(new[] { "Bills" + tag, "Orders" + tag }, combo.GetProperty("payload").EnumerateArray().Select(f => f.GetProperty("name").GetString()));

            Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync($"/api/SoftwareForm/{f1}", new { ID = f1, Name = "Zorders" + tag, SoftwareID = software })).StatusCode);
            Assert.Equal("Zorders" + tag, (await client.GetFromJsonAsync<JsonElement>($"/api/SoftwareForm/{f1}")).GetProperty("name").GetString());
            // SoftwareID 0 is refused with 400 before any row is written.
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("/api/SoftwareForm", new { Name = "x", SoftwareID = 0 })).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/SoftwareForm/{f1}")).StatusCode);
            // After f1 is deleted the combo counts one form, Bills.
            Assert.Equal(1, (await client.GetFromJsonAsync<JsonElement>($"/api/SoftwareForm/GetBySoftware/{software}")).GetProperty("totalCount").GetInt32());
        }

        /// <summary>
        /// The operation endpoints answer with a dataList array where the other lists use payload.
        /// "list" is created before "create", yet GetBySoftwareForm returns "create" first.
        /// </summary>
        [Fact]
        public async Task SoftwareOperation_crud_filter_and_a_forms_operations()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var software = await NewSoftwareAsync(client, tag);
            var form = await PostId(client, "/api/SoftwareForm", new { Name = "F" + tag, SoftwareID = software });
            var o1 = await PostId(client, "/api/SoftwareOperation", new { Name = "list", SoftwareFormID = form, AlertNote = "n" });
            await PostId(client, "/api/SoftwareOperation", new { Name = "create", SoftwareFormID = form });

            var byForm = await client.GetFromJsonAsync<JsonElement>($"/api/SoftwareOperation/GetBySoftwareForm/{form}");
            Assert.Equal(new[] { "create", "list" }, byForm.GetProperty("dataList").EnumerateArray().Select(o => o.GetProperty("name").GetString()));
            // "lis" matches "list" as a partial name, so exactly o1 comes back.
            var filtered = await PostJson(client, "/api/SoftwareOperation/GetAll", new { SoftwareID = software, OperationName = "lis" });
            Assert.Equal(o1, filtered.GetProperty("dataList").EnumerateArray().Single().GetProperty("id").GetInt32());

            Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync($"/api/SoftwareOperation/{o1}", new { ID = o1, Name = "view", SoftwareFormID = form })).StatusCode);
            var got = await client.GetFromJsonAsync<JsonElement>($"/api/SoftwareOperation/{o1}");
            Assert.Equal("view", got.GetProperty("name").GetString());
            // The operation read reports the software of its form, although the operation was
            // posted with only SoftwareFormID.
            Assert.Equal(software, got.GetProperty("softwareID").GetInt32());
            // A missing operation answers 200 with the literal body "null"; EnsureOperationAsync
            // relies on exactly this text.
            Assert.Equal("null", await client.GetStringAsync($"/api/SoftwareOperation/{int.MaxValue}"));
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/SoftwareOperation/{o1}")).StatusCode);
            Assert.Equal(1, (await PostJson(client, "/api/SoftwareOperation/GetAll", new { SoftwareFormID = form })).GetProperty("totalCount").GetInt32());
        }

        /// <summary>
        /// Reports is created first with SortedItem 2, Base second with SortedItem 1. Offset 1 of
        /// GetAll is Reports, while GetBySoftwareID lists Base then Reports.
        /// </summary>
        [Fact]
        public async Task SoftwareMenuGroup_crud_filter_and_a_softwares_groups()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var software = await NewSoftwareAsync(client, tag);
            var g1 = await PostId(client, "/api/SoftwareMenuGroup", new { SoftwareID = software, Name = "Reports", EnglishName = "R", SortedItem = 2 });
            await PostId(client, "/api/SoftwareMenuGroup", new { SoftwareID = software, Name = "Base", EnglishName = "B", SortedItem = 1 });

            var page = await PostJson(client, "/api/SoftwareMenuGroup/GetAll", new { SoftwareID = software }, ("pageSize", "1"), ("TakeIndex", "1"));
            Assert.Equal(2, page.GetProperty("totalCount").GetInt32());
            Assert.Equal("Reports", page.GetProperty("payload")[0].GetProperty("name").GetString());
            var byId = await client.GetFromJsonAsync<JsonElement>($"/api/SoftwareMenuGroup/GetBySoftwareID/{software}");
            Assert.Equal(new[] { "Base", "Reports" }, byId.GetProperty("payload").EnumerateArray().Select(g => g.GetProperty("name").GetString()));
            var bySoftware = await client.GetFromJsonAsync<JsonElement>($"/api/SoftwareMenuGroup/GetBySoftware/{software}");
            // GetBySoftware rows carry the software name, which is "Soft"+tag because
            // NewSoftwareAsync built it.
            Assert.Equal("Soft" + tag, bySoftware.GetProperty("payload")[0].GetProperty("softwareName").GetString());

            Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync($"/api/SoftwareMenuGroup/{g1}", new { ID = g1, SoftwareID = software, Name = "Reports2", SortedItem = 2 })).StatusCode);
            Assert.Equal("Reports2", (await client.GetFromJsonAsync<JsonElement>($"/api/SoftwareMenuGroup/{g1}")).GetProperty("name").GetString());
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/SoftwareMenuGroup/{g1}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await client.DeleteAsync("/api/SoftwareMenuGroup/0")).StatusCode);
            Assert.Equal(1, (await PostJson(client, "/api/SoftwareMenuGroup/GetAll", new { SoftwareID = software })).GetProperty("totalCount").GetInt32());
        }

        /// <summary>
        /// GetAll orders by SortedItem, so Rigs (1) comes before Areas (2) even though Areas comes
        /// first by name and by insert order.
        /// </summary>
        [Fact]
        public async Task SoftwareMenu_crud_and_filter()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var software = await NewSoftwareAsync(client, tag);
            var group = await PostId(client, "/api/SoftwareMenuGroup", new { SoftwareID = software, Name = "G", SortedItem = 1 });
            var m1 = await PostId(client, "/api/SoftwareMenu", new { SoftwareMenuGroupID = group, Name = "Areas", RouteURL = "/areas", SortedItem = 2 });
            await PostId(client, "/api/SoftwareMenu", new { SoftwareMenuGroupID = group, Name = "Rigs", RouteURL = "/rigs", SortedItem = 1 });

            var all = await PostJson(client, "/api/SoftwareMenu/GetAll", new { SoftwareID = software });
            Assert.Equal(new[] { "Rigs", "Areas" }, all.GetProperty("payload").EnumerateArray().Select(m => m.GetProperty("name").GetString()));
            // "Are" matches "Areas" only, as a partial name.
            Assert.Equal(1, (await PostJson(client, "/api/SoftwareMenu/GetAll", new { SoftwareID = software, SoftwareMenuName = "Are" })).GetProperty("totalCount").GetInt32());

            Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync($"/api/SoftwareMenu/{m1}", new { ID = m1, SoftwareMenuGroupID = group, Name = "Areas", RouteURL = "/areas2", SortedItem = 2 })).StatusCode);
            var got = await client.GetFromJsonAsync<JsonElement>($"/api/SoftwareMenu/{m1}");
            Assert.Equal("/areas2", got.GetProperty("routeURL").GetString());
            // The menu read reports the software through its group; the post named only
            // SoftwareMenuGroupID.
            Assert.Equal(software, got.GetProperty("softwareID").GetInt32());
            // Group ID 0 is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("/api/SoftwareMenu", new { SoftwareMenuGroupID = 0, Name = "x" })).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/SoftwareMenu/{m1}")).StatusCode);
            Assert.Equal(1, (await PostJson(client, "/api/SoftwareMenu/GetAll", new { SoftwareID = software })).GetProperty("totalCount").GetInt32());
        }

        /// <summary>
        /// Role links are kept per menu and software. Linking rOther under the other software
        /// leaves software 1's {r1, r2} in place, and replacing those with {r2} leaves the other
        /// software's {rOther} in place.
        /// </summary>
        [Fact]
        public async Task RoleMenu_replaces_the_menus_roles_of_the_given_software_only()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var other = await NewSoftwareAsync(client, tag);
            var r1 = await CreateRoleAsync(client, 1, "R1" + tag);
            var r2 = await CreateRoleAsync(client, 1, "R2" + tag);
            var rOther = await CreateRoleAsync(client, other, "RO" + tag);
            var group = await PostId(client, "/api/SoftwareMenuGroup", new { SoftwareID = 1, Name = "G" + tag, SortedItem = 1 });
            var menu = await PostId(client, "/api/SoftwareMenu", new { SoftwareMenuGroupID = group, Name = "M" + tag, SortedItem = 1 });

            await PostOk(client, "/api/SoftwareMenu/ChangeRoleSoftwareMenu", new { UserGUID = AdminGuid, RoleIDs = new[] { r1, r2 }, SoftwareID = 1, SoftwareMenuID = menu });
            await PostOk(client, "/api/SoftwareMenu/ChangeRoleSoftwareMenu", new { UserGUID = AdminGuid, RoleIDs = new[] { rOther }, SoftwareID = other, SoftwareMenuID = menu });
            // The returned IDs are sorted before comparing because the server's order isn't part
            // of what this test checks.
            Assert.Equal(new[] { r1, r2 }, (await client.GetFromJsonAsync<int[]>($"/api/SoftwareMenu/RoleSoftwareMenu/{menu}/1")).OrderBy(i => i));

            await PostOk(client, "/api/SoftwareMenu/ChangeRoleSoftwareMenu", new { UserGUID = AdminGuid, RoleIDs = new[] { r2 }, SoftwareID = 1, SoftwareMenuID = menu });
            Assert.Equal(new[] { r2 }, await client.GetFromJsonAsync<int[]>($"/api/SoftwareMenu/RoleSoftwareMenu/{menu}/1"));
            Assert.Equal(new[] { rOther }, await client.GetFromJsonAsync<int[]>($"/api/SoftwareMenu/RoleSoftwareMenu/{menu}/{other}"));
        }

        /// <summary>
        /// V is posted with Version 9 and P with none. GetForCombo must list V, leave out P and any
        /// type named Admin, and return versions in ascending order.
        /// </summary>
        [Fact]
        public async Task UserType_crud_and_the_three_combos()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var versioned = await PostId(client, "/api/UserType", new { Name = "V" + tag, Version = 9 });
            var plain = await PostId(client, "/api/UserType", new { Name = "P" + tag });

            var list = await GetJson(client, "/api/UserType", ("pageSize", "2"), ("TakeIndex", "0"));
            Assert.Equal(2, list.GetProperty("dataList").GetArrayLength());
            // The total is only bounded from below, since the user-type table is shared with the
            // other tests.
            Assert.True(list.GetProperty("totalCount").GetInt32() >= 7);
            var combo = await client.GetFromJsonAsync<JsonElement>("/api/UserType/GetForCombo");
            var names = combo.EnumerateArray().Select(t => t.GetProperty("name").GetString()).ToList();
            Assert.Contains("V" + tag, names);
            Assert.DoesNotContain("P" + tag, names);
            Assert.DoesNotContain("Admin", names);
            var versions = combo.EnumerateArray().Select(t => t.GetProperty("version").GetInt32()).ToList();
            Assert.Equal(versions.OrderBy(v => v), versions);
            var with2 = await client.GetFromJsonAsync<JsonElement>("/api/UserType/GetForComboWithUserType2");
            // GetForComboWithUserType2 must end with the entry whose id is 2.
            Assert.Equal(2, with2.EnumerateArray().Last().GetProperty("id").GetInt32());
            var noVersion = await client.GetFromJsonAsync<JsonElement>("/api/UserType/GetForComboNoVersion");
            // GetForComboNoVersion must hold as many entries as GetForCombo.
            Assert.Equal(names.Count, noVersion.GetArrayLength());

            Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync($"/api/UserType/{versioned}", new { ID = versioned, Name = "W" + tag, Version = 9 })).StatusCode);
            Assert.Equal("W" + tag, (await client.GetFromJsonAsync<JsonElement>($"/api/UserType/{versioned}")).GetProperty("name").GetString());
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/UserType/{plain}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await client.DeleteAsync("/api/UserType/0")).StatusCode);
        }

        // ---------- rules the jobs rest on ----------

        [Fact]
        public async Task Post_User_refuses_a_UserID_that_exists_and_Put_keeps_the_password_unless_a_new_one_is_given()
        {
            // A second post with the same UserID is refused with 400, and the body is the server's
            // message as plain text, not JSON.
            var (client, _) = await _factory.LoginAsync();
            var tag = Tag();
            var (guid, login) = await CreateUserAsync(client, tag, "Dup");
            var again = await client.PostAsJsonAsync("/api/User", new { UserID = login, Name = "N", Family = "F", UserTypeID = 3, Password = "x", isActive = true });
            Assert.Equal(HttpStatusCode.BadRequest, again.StatusCode);
            Assert.Equal("این نام کاربری قبلا ثبت شده است", await again.Content.ReadAsStringAsync());

            // Only Password varies between the two updates, so each login result depends on the
            // password rule alone.
            object Body(string password) => new { GUID = guid, UserID = login, Name = "N", Family = "F", UserTypeID = 3, Password = password, isActive = true };
            // With an empty password the stored "pw" stays, so login still works. After "newpass"
            // the old password fails and the new one succeeds.
            await client.PutAsJsonAsync($"/api/User/{guid}", Body(""));
            Assert.Equal(HttpStatusCode.OK, (await LoginRaw(login)).StatusCode);
            await client.PutAsJsonAsync($"/api/User/{guid}", Body("newpass"));
            Assert.Equal(HttpStatusCode.BadRequest, (await LoginRaw(login)).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await LoginRaw(login, "newpass")).StatusCode);
        }

        /// <summary>
        /// The user's client logs in once, before any grant, and then sees each change in turn. The
        /// operation check therefore reads the grants on each request rather than fixing them at
        /// login.
        /// </summary>
        [Fact]
        public async Task UserPermission_lets_operation_7_through_only_when_a_role_of_the_caller_grants_it()
        {
            var (admin, _) = await _factory.LoginAsync();
            var tag = Tag();
            await EnsureOperationAsync(admin, 7);
            var (_, login) = await CreateUserAsync(admin, tag, "Perm");
            var (user, _) = await _factory.LoginAsync(login, "pw");
            var role = await CreateRoleAsync(admin, 1, "Mc" + tag);

            var refused = await user.GetAsync("/api/MilestoneCategory");
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
            // The refusal is a 400 whose body is the Refused text.
            Assert.Equal(Refused, await refused.Content.ReadAsStringAsync());

            await PostOk(admin, "/api/RoleOperation", new { RoleIDs = new[] { role }, SoftwareOperationIDs = new[] { 7 } });
            // The role now grants operation 7 but is not yet assigned to the user, so the request
            // is still refused.
            Assert.Equal(HttpStatusCode.BadRequest, (await user.GetAsync("/api/MilestoneCategory")).StatusCode);   // the role is not yet the user's
            // CreateUserAsync's GUID was discarded above, so it is fetched again by filtering the
            // user list on the login.
            var userGuid = (await GetJson(admin, "/api/User", ("filter", login))).GetProperty("data")[0].GetProperty("guid").GetString();
            await PostOk(admin, "/api/UserRole", new { UserGUID = userGuid, RoleIDs = new[] { role } });
            var allowed = await user.GetAsync("/api/MilestoneCategory");
            Assert.Equal(HttpStatusCode.OK, allowed.StatusCode);
            // A let-through request returns the category list under allMilestoneCategory.
            Assert.True((await allowed.Content.ReadFromJsonAsync<JsonElement>()).TryGetProperty("allMilestoneCategory", out _));

            // The user holds exactly one role row, so payload[0] is the grant just made; deleting
            // it brings the refusal back.
            var grant = (await PostJson(admin, "/api/UserRole/GetAllUserRole", new { UserID = login })).GetProperty("payload")[0].GetProperty("id").GetInt32();
            await admin.DeleteAsync($"/api/UserRole/{grant}");
            Assert.Equal(HttpStatusCode.BadRequest, (await user.GetAsync("/api/MilestoneCategory")).StatusCode);
        }

        /// <summary>
        /// A user-level grant with Granted true lets only that user through. For the second user a
        /// role grant first lets the request through, and then a user-level row with Granted false
        /// refuses it again, so the user's denial wins over the role's grant.
        /// </summary>
        [Fact]
        public async Task UserPermission_a_user_grant_lets_through_and_a_user_denial_overrides_a_role_grant()
        {
            var (admin, _) = await _factory.LoginAsync();
            var tag = Tag();
            await EnsureOperationAsync(admin, 7);
            var (granted, grantedLogin) = await CreateUserAsync(admin, tag, "Grant");
            var (denied, deniedLogin) = await CreateUserAsync(admin, tag, "Deny");
            var (grantedClient, _) = await _factory.LoginAsync(grantedLogin, "pw");
            var (deniedClient, _) = await _factory.LoginAsync(deniedLogin, "pw");

            await PostOk(admin, "/api/UserOperation", new { UserGUID = granted, SoftwareOperationIDs = new[] { 7 }, Granted = true });
            Assert.Equal(HttpStatusCode.OK, (await grantedClient.GetAsync("/api/MilestoneCategory")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await deniedClient.GetAsync("/api/MilestoneCategory")).StatusCode);   // a grant is per user

            var role = await CreateRoleAsync(admin, 1, "Mc" + tag);
            await PostOk(admin, "/api/RoleOperation", new { RoleIDs = new[] { role }, SoftwareOperationIDs = new[] { 7 } });
            await PostOk(admin, "/api/UserRole", new { UserGUID = denied, RoleIDs = new[] { role } });
            Assert.Equal(HttpStatusCode.OK, (await deniedClient.GetAsync("/api/MilestoneCategory")).StatusCode);
            // The denial is added on top of the role grant, which stays in place.
            await PostOk(admin, "/api/UserOperation", new { UserGUID = denied, SoftwareOperationIDs = new[] { 7 }, Granted = false });
            var refused = await deniedClient.GetAsync("/api/MilestoneCategory");
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
            Assert.Equal(Refused, await refused.Content.ReadAsStringAsync());
        }

        // ---------- helpers ----------

        static string Tag() => Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// The login is name plus tag in lower case, so name "Ali" with tag "3f9a0c1b" gives
        /// "ali3f9a0c1b". Every user gets password "pw" and UserTypeID 3. The tag makes the filter
        /// below match one user, whose GUID is read from data[0].
        /// </summary>
        async Task<(string guid, string login)> CreateUserAsync(HttpClient client, string tag, string name, bool linkSoftware = true)
        {
            var login = (name + tag).ToLower();
            await PostOk(client, "/api/User", new { UserID = login, Name = name, Family = tag, UserTypeID = 3, Password = "pw", isActive = true });
            var guid = (await GetJson(client, "/api/User", ("filter", login))).GetProperty("data")[0].GetProperty("guid").GetString();
            // Without this link to software 1 a login is refused, as the UserSoftware test shows.
            if (linkSoftware)
                await PostOk(client, "/api/UserSoftware", new { UserGUID = guid, SoftwareIDs = new[] { 1 } });
            return (guid, login);
        }

        /// <summary>
        /// Uses a fresh client with no token and returns the raw response, so callers can assert
        /// 200 or 400 themselves.
        /// </summary>
        Task<HttpResponseMessage> LoginRaw(string login, string password = "pw") =>
            _factory.CreateClient().PostAsJsonAsync("/api/User/Login", new { Username = login, Password = password, SoftwareID = 1 });

        /// <summary>
        /// The new role's ID is the bare integer body of the post.
        /// </summary>
        static Task<int> CreateRoleAsync(HttpClient client, int software, string name) => PostId(client, "/api/Role", new { Name = name, SoftwareID = software });

        /// <summary>
        /// Names the software "Soft"+tag and finds its ID by that name through SoftwareIdAsync.
        /// </summary>
        static async Task<int> NewSoftwareAsync(HttpClient client, string tag)
        {
            await PostOk(client, "/api/Software", new { Name = "Soft" + tag });
            return await SoftwareIdAsync(client, "Soft" + tag);
        }

        /// <summary>
        /// Reads the software list without paging headers and picks the row whose name matches
        /// exactly. Single throws when no row or more than one row matches.
        /// </summary>
        static async Task<int> SoftwareIdAsync(HttpClient client, string name) =>
            (await GetJson(client, "/api/Software")).GetProperty("payload").EnumerateArray().Single(s => s.GetProperty("name").GetString() == name).GetProperty("id").GetInt32();

        /// <summary>
        /// Posts with portfolio 1 and currency 1, then finds the GUID in the project combo by
        /// subject. Single needs the subject to be unique, which the tag ensures.
        /// </summary>
        static async Task<Guid> CreateProjectAsync(HttpClient client, string subject)
        {
            await PostOk(client, "/api/Project", new { ProjectCode = subject, ProjectSubject = subject, ProjectActualStart = DateTime.Today, ProjectPortfolioID = 1, CurrencyID = 1 });
            var all = await client.GetFromJsonAsync<JsonElement>("/api/Project/GetAllForCombo");
            return all.EnumerateArray().Single(p => p.GetProperty("name").GetString() == subject).GetProperty("guid").GetGuid();
        }

        // The code checks operation IDs (7 = MilestoneCategory list): make operations through the API until that ID exists.
        static async Task EnsureOperationAsync(HttpClient client, int id)
        {
            // If the operation exists, nothing is done. Otherwise a new form under software 1 gets
            // operations one at a time until the returned ID reaches id; returned IDs 5, 6, 7 stop
            // the loop at 7.
            if ((await client.GetStringAsync($"/api/SoftwareOperation/{id}")) != "null")
                return;
            var form = await PostId(client, "/api/SoftwareForm", new { Name = "MilestoneCategory " + Tag(), SoftwareID = 1 });
            int made;
            do
                made = await PostId(client, "/api/SoftwareOperation", new { Name = "Operation " + Tag(), SoftwareFormID = form });
            while (made < id);
            // If the IDs jump past id, made ends above it and this assert fails.
            Assert.Equal(id, made);
        }

        static async Task<int> PostId(HttpClient client, string url, object body)
        {
            // The status is asserted first, so a failed post stops the test before the body is
            // read as a bare JSON integer.
            var response = await client.PostAsJsonAsync(url, body);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return await response.Content.ReadFromJsonAsync<int>();
        }

        /// <summary>
        /// For posts whose response body the test doesn't need.
        /// </summary>
        static async Task PostOk(HttpClient client, string url, object body) =>
            Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync(url, body)).StatusCode);

        /// <summary>
        /// Serializes the body as JSON and adds each (name, value) pair as a request header, which
        /// is how pageSize, TakeIndex and the filters reach the server. It asserts 200 before
        /// parsing.
        /// </summary>
        static async Task<JsonElement> PostJson(HttpClient client, string url, object body, params (string name, string value)[] headers)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = JsonContent.Create(body) };
            foreach (var (name, value) in headers) request.Headers.Add(name, value);
            var response = await client.SendAsync(request);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return await response.Content.ReadFromJsonAsync<JsonElement>();
        }

        /// <summary>
        /// The GET counterpart of PostJson: no body, the same header pairs, the same 200 check
        /// before the JSON is parsed.
        /// </summary>
        static async Task<JsonElement> GetJson(HttpClient client, string url, params (string name, string value)[] headers)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            foreach (var (name, value) in headers) request.Headers.Add(name, value);
            var response = await client.SendAsync(request);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return await response.Content.ReadFromJsonAsync<JsonElement>();
        }
    }
}
