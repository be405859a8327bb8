/*
 * Integration tests drive the PMIS HTTP API through clients logged in via the shared factory,
 * covering list, paging, filter, combo and create, edit and delete on the reference tables, plus
 * per-operation permissions. GetJson and PostId assert a 200 response before reading the JSON or
 * the bare integer id the API returns. NewUserAsync, Grant and GrantThroughRole set up a separate
 * user whose rights are changed only through the admin client. Rows are tagged by Unique so that
 * totals and filters in a shared database only count what the current test made. ManualList covers
 * the one list that is a POST taking the manual type as its body.
 */
using System;
using System.IO;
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
    // The other reference data.
    [Collection("api")]
    public class ReferenceDataTests
    {
        /// <summary>
        /// Prefix the API puts in front of some names in lists and combos; reads of a single row by
        /// id give the name back without it, so assertions add it only where the response carries
        /// it.
        /// </summary>
        const string Rtl = "\u202B";
        /// <summary>
        /// Supplied through the constructor by xUnit; gives logins and the database connection
        /// string shared by every test in the "api" collection.
        /// </summary>
        private readonly PmisFactory _factory;
        public ReferenceDataTests(PmisFactory factory) { _factory = factory; }

        /// <summary>
        /// Appends the first 8 hex characters of a new GUID, e.g. "Co 3f9a1c2b", so that a filter
        /// on the tag matches only the rows this test made, whatever other tests or earlier runs
        /// left in the database.
        /// </summary>
        static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Sends each (name, value) pair as an HTTP request header, not a query string: filter,
        /// pageSize, TakeIndex and sort settings all reach the API this way.
        /// </summary>
        static async Task<JsonElement> GetJson(HttpClient client, string url, params (string name, string value)[] headers)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            foreach (var (name, value) in headers) request.Headers.Add(name, value);
            var response = await client.SendAsync(request);
            // Asserting 200 first makes a refused or failed call show up as a status mismatch
            // instead of a JSON parsing error.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return await response.Content.ReadFromJsonAsync<JsonElement>();
        }

        static async Task<int> PostId(HttpClient client, string url, object body)
        {
            var response = await client.PostAsJsonAsync(url, body);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // The create endpoints answer with the new row's id as a bare JSON number, which
            // callers use in later routes and bodies.
            return await response.Content.ReadFromJsonAsync<int>();
        }

        /// <summary>
        /// Works on any array of objects that carry a "name" property; the order is kept as the API
        /// sent it, so callers that check order rely on the server's sorting.
        /// </summary>
        static string[] Names(JsonElement array) => array.EnumerateArray().Select(e => e.GetProperty("name").GetString()).ToArray();

        // A user of its own (so grants never reach the admin that other tests use), logged in.
        private async Task<(HttpClient client, string guid)> NewUserAsync(HttpClient admin)
        {
            // "u" plus 10 hex characters keeps the login name unique per call.
            var username = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
            await PostId(admin, "/api/User", new { UserID = username, Password = "pw", Name = "Ref", Family = "Data", UserTypeID = 4, isActive = true });
            // The new user's guid is found by filtering the user list on the unique login name and
            // taking the first row; the exact-length suffix makes a second match unlikely.
            var guid = (await GetJson(admin, "/api/User", ("filter", username))).GetProperty("data")[0].GetProperty("guid").GetString();
            // Software 1 is assigned before login; every grant and role in these tests is made
            // under that same software ID.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("/api/UserSoftware", new { UserGUID = guid, SoftwareIDs = new[] { 1 } })).StatusCode);
            // The returned client carries the new user's session, so its calls are judged against
            // only that user's grants.
            var (client, _) = await _factory.LoginAsync(username, "pw");
            return (client, guid);
        }

        /// <summary>
        /// Posts the given operation IDs for the user with Granted true or false; a false entry is
        /// an explicit denial, which the permission test shows overrides a grant that comes through
        /// a role.
        /// </summary>
        private static async Task Grant(HttpClient admin, string userGuid, bool granted, params int[] operations) =>
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("/api/UserOperation", new { UserGUID = userGuid, SoftwareOperationIDs = operations, Granted = granted })).StatusCode);

        /// <summary>
        /// Creates a fresh uniquely named role under software 1, attaches the operations to it, and
        /// then gives the user that role, so the rights arrive only indirectly.
        /// </summary>
        private static async Task GrantThroughRole(HttpClient admin, string userGuid, params int[] operations)
        {
            var role = await PostId(admin, "/api/Role", new { SoftwareID = 1, Name = Unique("role") });
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("/api/RoleOperation", new { RoleIDs = new[] { role }, SoftwareOperationIDs = operations })).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("/api/UserRole", new { UserGUID = userGuid, RoleIDs = new[] { role } })).StatusCode);
        }

        [Fact]
        public async Task HoleType_and_Reservoir_list_the_seeded_rows_with_filter_paging_and_combo()
        {
            var (client, _) = await _factory.LoginAsync();
            var holeTypes = await GetJson(client, "/api/HoleType");
            // The full list is sorted here because its order isn't being checked; the seeded table
            // holds exactly these two rows.
            Assert.Equal(new[] { "Directional", "Vertical" }, Names(holeTypes.GetProperty("data")).OrderBy(n => n));
            // "Dir" matches only "Directional", and totalCount follows the filter, not the whole
            // table.
            var filtered = await GetJson(client, "/api/HoleType", ("filter", "Dir"));
            Assert.Equal(new[] { "Directional" }, Names(filtered.GetProperty("data")));
            Assert.Equal(1, filtered.GetProperty("totalCount").GetInt32());
            // With pageSize 1 and TakeIndex 1 over the name-sorted list, the first row is skipped
            // and "Vertical" is returned, while totalCount still reports both matches.
            var page = await GetJson(client, "/api/HoleType", ("pageSize", "1"), ("TakeIndex", "1"), ("sortColumnName", "Name"), ("sortOrder", "asc"));
            Assert.Equal(new[] { "Vertical" }, Names(page.GetProperty("data")));
            Assert.Equal(2, page.GetProperty("totalCount").GetInt32());
            // The combo carries no paging and comes back already in name order.
            Assert.Equal(new[] { "Directional", "Vertical" }, Names(await GetJson(client, "/api/HoleType/GetForCombo")));

            // No sort headers are sent here, yet the second row is expected to be "Bangestan", so
            // this relies on the default order putting "Asmari" first.
            var reservoirs = await GetJson(client, "/api/Reservoir", ("pageSize", "1"), ("TakeIndex", "1"));
            Assert.Equal(new[] { "Bangestan" }, Names(reservoirs.GetProperty("data")));
            Assert.Equal(2, reservoirs.GetProperty("totalCount").GetInt32());
            Assert.Equal(new[] { "Asmari", "Bangestan" }, Names(await GetJson(client, "/api/Reservoir/GetForCombo")));
        }

        [Fact]
        public async Task InvoiceTitle_combo_gives_the_invoice_steps_in_RowOrder()
        {
            var (client, _) = await _factory.LoginAsync();
            var steps = await GetJson(client, "/api/InvoiceTitle/GetForCombo");
            // Ids 1 to 8 must come back in exactly this order, so the combo is sorted by RowOrder
            // and that order matches the ids in the seed.
            Assert.Equal(Enumerable.Range(1, 8), steps.EnumerateArray().Select(e => e.GetProperty("id").GetInt32()));
            Assert.Equal("Contractor request", steps[0].GetProperty("name").GetString());
        }

        [Fact]
        public async Task PortalConfig_gives_a_keys_value_or_minus_one()
        {
            var (client, _) = await _factory.LoginAsync();
            // A known key returns its value as a JSON string.
            Assert.Equal("1.0.0", (await GetJson(client, "/api/PortalConfig/GetConfigItem/AppVersion")).GetString());
            // An unknown key isn't an error: the endpoint still answers 200 with the string "-1",
            // not a number.
            Assert.Equal("-1", (await GetJson(client, "/api/PortalConfig/GetConfigItem/NoSuchKey")).GetString());
        }

        [Fact]
        public async Task Company_lists_by_user_type_and_by_project_and_is_created_edited_and_deleted()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Unique("Co");
            // UserTypeID 4 is used for the two contractor companies and 5 for the third; the later
            // by-type queries depend on this split.
            var contractorA = await PostId(client, "/api/Company", new { Name = tag + " A", Abbreviation = "A", UserTypeID = 4 });
            var contractorB = await PostId(client, "/api/Company", new { Name = tag + " B", Abbreviation = "B", UserTypeID = 4 });
            var mc = await PostId(client, "/api/Company", new { Name = tag + " M", Abbreviation = "M", UserTypeID = 5 });
            // A company with no Name is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("/api/Company", new { Abbreviation = "no name", UserTypeID = 4 })).StatusCode);

            // pageSize 2 with TakeIndex 2 over the three tagged companies skips A and B and
            // returns only M, while totalCount stays 3; the API therefore skips TakeIndex rows
            // here.
            var all = await GetJson(client, "/api/Company", ("filter", tag), ("pageSize", "2"), ("TakeIndex", "2"));
            Assert.Equal(3, all.GetProperty("totalCount").GetInt32());
            Assert.Equal(new[] { tag + " M" }, Names(all.GetProperty("data")));
            // The list joins the user-type name onto each company; type 5 shows as "MC".
            Assert.Equal("MC", all.GetProperty("data")[0].GetProperty("userTypeName").GetString());
            // With the empty guid in the project slot, all type-4 companies matching the tag come
            // back, here A and B in that order.
            var contractors = await GetJson(client, "/api/Company/4/" + Guid.Empty, ("filter", tag));
            Assert.Equal(new[] { tag + " A", tag + " B" }, Names(contractors.GetProperty("data")));
            Assert.Contains(tag + " B", Names(await GetJson(client, "/api/Company/GetForComboByUserTypeID/4")));

            // The project's companies: ProjectCompany has no writer, so its rows go straight into the database.
            var subject = Unique("Company project");
            // A project is created so its guid can be used in the combo routes; the guid is read
            // back from the project combo by the unique subject.
            var projectId = await PostId(client, "/api/Project", new { ProjectSubject = subject, CurrencyID = 1 });
            var projectGuid = (await GetJson(client, "/api/Project/GetAllForCombo")).EnumerateArray().Single(p => p.GetProperty("name").GetString() == subject).GetProperty("guid").GetString();
            // The connection is closed by the using block once the insert is done.
            using (var db = new NpgsqlConnection(_factory.Connection))
            {
                db.Open();
                // Only A and M are linked to the project, which leaves B out on purpose; the ids
                // come straight from the API and are interpolated into the SQL.
                new NpgsqlCommand($"INSERT INTO base.\"ProjectCompany\" (\"ProjectID\", \"CompanyID\") VALUES ({projectId}, {contractorA}), ({projectId}, {mc})", db).ExecuteNonQuery();
            }
            // Type 4 with this project gives only A, since B is a contractor but isn't linked to
            // the project.
            Assert.Equal(new[] { tag + " A" }, Names(await GetJson(client, $"/api/Company/GetForCombo/4/{projectGuid}")));
            Assert.Equal(new[] { tag + " M" }, Names(await GetJson(client, $"/api/Company/GetForCombo/5/{projectGuid}")));

            // The edit moves B to user type 3, so it no longer belongs to the contractor lists;
            // reading it back by id confirms both the name and the type.
            Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync($"/api/Company/{contractorB}", new { Name = tag + " B2", Abbreviation = "B2", UserTypeID = 3 })).StatusCode);
            var edited = await GetJson(client, $"/api/Company/{contractorB}");
            Assert.Equal(tag + " B2", edited.GetProperty("name").GetString());
            Assert.Equal(3, edited.GetProperty("userTypeID").GetInt32());
            // Id 0 is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await client.DeleteAsync("/api/Company/0")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/Company/{contractorB}")).StatusCode);
            // After deleting B, the tag still matches A and M, so the count drops from 3 to 2.
            Assert.Equal(2, (await GetJson(client, "/api/Company", ("filter", tag))).GetProperty("totalCount").GetInt32());
        }

        [Fact]
        public async Task WorkPackageType_combo_gives_the_enabled_types_of_one_kind()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Unique("Wpt");
            // Three types cover the combo rules: an enabled one with IsWbs true, a disabled one
            // with IsWbs true and an enabled one with IsWbs false; only the first row's id is kept
            // for the edit and delete below.
            var wbs = await PostId(client, "/api/WorkPackageType", new { Name = tag + " wbs", IsWbs = true, WorkPackageTypeDisabled = false });
            await PostId(client, "/api/WorkPackageType", new { Name = tag + " off", IsWbs = true, WorkPackageTypeDisabled = true });
            await PostId(client, "/api/WorkPackageType", new { Name = tag + " wp", IsWbs = false, WorkPackageTypeDisabled = false });

            var list = await GetJson(client, "/api/WorkPackageType", ("filter", tag));
            Assert.Equal(3, list.GetProperty("totalCount").GetInt32());
            // The grid's rows are under "allWorkPackageType"; the disabled row is expected first,
            // which matches name order among the three tags.
            Assert.Equal(Rtl + tag + " off", list.GetProperty("allWorkPackageType")[0].GetProperty("name").GetString());
            // The combo for true filters out disabled types, so "off" is missing even though it
            // has IsWbs true; other tests' rows are removed by keeping only names with this tag.
            Assert.Equal(new[] { Rtl + tag + " wbs" }, Names(await GetJson(client, "/api/WorkPackageType/GetForCombo/true")).Where(n => n.Contains(tag)));
            Assert.Equal(new[] { Rtl + tag + " wp" }, Names(await GetJson(client, "/api/WorkPackageType/GetForCombo/false")).Where(n => n.Contains(tag)));
            // The false combo must not offer the "Whole project" entry.
            Assert.DoesNotContain(Names(await GetJson(client, "/api/WorkPackageType/GetForCombo/false")), n => n == "Whole project");

            Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync($"/api/WorkPackageType/{wbs}", new { Name = tag + " wbs2", IsWbs = true, WorkPackageTypeDisabled = false })).StatusCode);
            // Reading by id gives the new name without the Rtl prefix that lists add.
            Assert.Equal(tag + " wbs2", (await GetJson(client, $"/api/WorkPackageType/{wbs}")).GetProperty("name").GetString());
            // Id 0 is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await client.DeleteAsync("/api/WorkPackageType/0")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/WorkPackageType/{wbs}")).StatusCode);
            Assert.Equal(2, (await GetJson(client, "/api/WorkPackageType", ("filter", tag))).GetProperty("totalCount").GetInt32());
        }

        [Fact]
        public async Task WellMilestoneType_keeps_its_category_and_lists_in_RowOrder()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = Unique("Wmt");
            // Rows are created out of RowOrder (2, then 1, then 3) so the grid's order can only
            // come from RowOrder, not from the order of insertion.
            var spud = await PostId(client, "/api/WellMilestoneType", new { Name = tag + " spud", RowOrder = 2, WellMilestoneTypeCategoryID = 1 });
            await PostId(client, "/api/WellMilestoneType", new { Name = tag + " rig move", RowOrder = 1, WellMilestoneTypeCategoryID = 1 });
            await PostId(client, "/api/WellMilestoneType", new { Name = tag + " perforation", RowOrder = 3, WellMilestoneTypeCategoryID = 2 });
            // A category id with no matching category, 999, is refused with 400, not stored.
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("/api/WellMilestoneType", new { Name = tag + " bad", RowOrder = 4, WellMilestoneTypeCategoryID = 999 })).StatusCode);

            var grid = await GetJson(client, "/api/WellMilestoneType", ("filter", tag));
            Assert.Equal(3, grid.GetProperty("totalCount").GetInt32());
            var rows = grid.GetProperty("allWellMilestoneType");
            // The grid is ordered by RowOrder: rig move (1), spud (2), perforation (3).
            Assert.Equal(new[] { tag + " rig move", tag + " spud", tag + " perforation" }, Names(rows));
            // Each row carries its category's name; categories 1 and 2 show as "Drilling" and
            // "Completion".
            Assert.Equal(new[] { "Drilling", "Drilling", "Completion" }, rows.EnumerateArray().Select(r => r.GetProperty("wellMilestoneTypeCategoryName").GetString()));
            // Skipping one row in RowOrder leaves spud as the single row on this page.
            var page = await GetJson(client, "/api/WellMilestoneType", ("filter", tag), ("pageSize", "1"), ("TakeIndex", "1"));
            Assert.Equal(new[] { tag + " spud" }, Names(page.GetProperty("allWellMilestoneType")));
            Assert.Contains(tag + " spud", Names(await GetJson(client, "/api/WellMilestoneType/GetForCombo")));
            // The category combo lists these two categories in this order.
            Assert.Equal(new[] { "Drilling", "Completion" }, Names(await GetJson(client, "/api/WellMilestoneType/WellMilestoneTypeCategoryGetForCombo")));

            Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync($"/api/WellMilestoneType/{spud}", new { Name = tag + " spud in", RowOrder = 2, WellMilestoneTypeCategoryID = 2 })).StatusCode);
            // The filter "tag spud" matches only the edited row, since its name now starts that
            // way and the others don't, so index 0 is that row.
            var edited = (await GetJson(client, "/api/WellMilestoneType", ("filter", tag + " spud"))).GetProperty("allWellMilestoneType")[0];
            // The category name is looked up again after the edit, so moving to category 2 shows
            // as "Completion".
            Assert.Equal("Completion", edited.GetProperty("wellMilestoneTypeCategoryName").GetString());
            Assert.Equal(tag + " spud in", (await GetJson(client, $"/api/WellMilestoneType/{spud}")).GetProperty("name").GetString());
            Assert.Equal(HttpStatusCode.BadRequest, (await client.DeleteAsync("/api/WellMilestoneType/0")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/WellMilestoneType/{spud}")).StatusCode);
            // With spud deleted, rig move and perforation remain.
            Assert.Equal(2, (await GetJson(client, "/api/WellMilestoneType", ("filter", tag))).GetProperty("totalCount").GetInt32());
        }

        [Fact]
        public async Task MilestoneCategory_SubCategory_and_Type_are_made_edited_and_deleted_by_a_granted_user()
        {
            var (admin, _) = await _factory.LoginAsync();
            // A fresh user is used so the operations granted here stay on that user alone.
            var (client, guid) = await NewUserAsync(admin);
            // These operation IDs between them cover the list, create, edit and delete calls made
            // below on categories, subcategories and types; 12 is left out.
            await Grant(admin, guid, true, 7, 8, 9, 10, 11, 13, 14, 15, 16, 17);
            var tag = Unique("Mc");

            var engineering = await PostId(client, "/api/MilestoneCategory", new { Name = tag + " engineering" });
            var procurement = await PostId(client, "/api/MilestoneCategory", new { Name = tag + " procurement" });
            // Two categories match the tag; skipping one leaves procurement, the second one
            // created.
            var categories = await GetJson(client, "/api/MilestoneCategory", ("filter", tag), ("pageSize", "1"), ("TakeIndex", "1"));
            Assert.Equal(2, categories.GetProperty("totalCount").GetInt32());
            Assert.Equal(new[] { Rtl + tag + " procurement" }, Names(categories.GetProperty("allMilestoneCategory")));
            Assert.Contains(Rtl + tag + " engineering", Names(await GetJson(client, "/api/MilestoneCategory/GetForCombo")));
            // The edit changes the name and also sets MilestoneDisabled, which the read by id
            // below confirms.
            Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync($"/api/MilestoneCategory/{engineering}", new { Name = tag + " eng", MilestoneDisabled = true })).StatusCode);
            var category = await GetJson(client, $"/api/MilestoneCategory/{engineering}");
            Assert.Equal(tag + " eng", category.GetProperty("name").GetString());
            Assert.True(category.GetProperty("milestoneDisabled").GetBoolean());

            // Two subcategories go under engineering and one under procurement, so the
            // per-category combo has something to filter on.
            var design = await PostId(client, "/api/MilestoneSubCategory", new { Name = tag + " design", MilestoneCategoryID = engineering });
            var review = await PostId(client, "/api/MilestoneSubCategory", new { Name = tag + " review", MilestoneCategoryID = engineering });
            var purchase = await PostId(client, "/api/MilestoneSubCategory", new { Name = tag + " purchase", MilestoneCategoryID = procurement });
            // Category id 0 is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("/api/MilestoneSubCategory", new { Name = tag + " orphan", MilestoneCategoryID = 0 })).StatusCode);
            var subs = await GetJson(client, "/api/MilestoneSubCategory", ("filter", tag));
            Assert.Equal(3, subs.GetProperty("totalCount").GetInt32());
            // The subcategory list is under "_AllMilestoneSubCategory" and shows the parent's
            // current name, "eng", set by the earlier edit, not the name it was created with.
            Assert.Equal(tag + " eng", subs.GetProperty("_AllMilestoneSubCategory").EnumerateArray().Single(s => s.GetProperty("id").GetInt32() == design).GetProperty("milestoneCategoryName").GetString());
            // The combo for engineering returns only its own two subcategories, with the Rtl
            // prefix.
            Assert.Equal(new[] { Rtl + tag + " design", Rtl + tag + " review" }, Names(await GetJson(client, $"/api/MilestoneSubCategory/GetForCombo/{engineering}")));
            Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync($"/api/MilestoneSubCategory/{review}", new { Name = tag + " review2", MilestoneCategoryID = procurement })).StatusCode);
            // After the edit, review belongs to procurement.
            Assert.Equal(procurement, (await GetJson(client, $"/api/MilestoneSubCategory/{review}")).GetProperty("milestoneCategoryID").GetInt32());

            // Only the first type sets MilestoneTypeEnglishName; the second shows it can be left
            // out.
            await PostId(client, "/api/MilestoneType", new { Name = tag + " basic", MilestoneSubCategoryID = design, MilestoneTypeEnglishName = "BD" });
            await PostId(client, "/api/MilestoneType", new { Name = tag + " detail", MilestoneSubCategoryID = design });
            await PostId(client, "/api/MilestoneType", new { Name = tag + " order", MilestoneSubCategoryID = purchase });
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("/api/MilestoneType", new { Name = tag + " bad", MilestoneSubCategoryID = 0 })).StatusCode);
            // This list reports its count as "total", not "totalCount"; TakeIndex 0 with pageSize
            // 2 gives the first two of the three tagged types.
            var types = await GetJson(client, "/api/MilestoneType", ("filter", tag), ("pageSize", "2"), ("TakeIndex", "0"));
            Assert.Equal(3, types.GetProperty("total").GetInt32());
            Assert.Equal(new[] { Rtl + tag + " basic", Rtl + tag + " detail" }, Names(types.GetProperty("data")));
            // The category name is reached through the type's subcategory: basic is under design,
            // and design is under engineering, now named "eng".
            Assert.Equal(tag + " eng", types.GetProperty("data")[0].GetProperty("milestoneCategoryName").GetString());
            // Milestone types are addressed by guid, not by int id, so detail's guid is taken from
            // the design combo.
            var combo = await GetJson(client, $"/api/MilestoneType/GetForCombo/{design}");
            Assert.Equal(2, combo.GetArrayLength());
            var detail = combo.EnumerateArray().Single(t => t.GetProperty("name").GetString() == Rtl + tag + " detail").GetProperty("guid").GetString();
            // Moving detail to the purchase subcategory also changes the category reported for it,
            // since that comes from the subcategory.
            Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync($"/api/MilestoneType/{detail}", new { Name = tag + " detail2", MilestoneSubCategoryID = purchase })).StatusCode);
            var type = await GetJson(client, $"/api/MilestoneType/{detail}");
            Assert.Equal(tag + " detail2", type.GetProperty("name").GetString());
            Assert.Equal(procurement, type.GetProperty("milestoneCategoryID").GetInt32());
            // The empty guid is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await client.DeleteAsync($"/api/MilestoneType/{Guid.Empty}")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/MilestoneType/{detail}")).StatusCode);
            Assert.Equal(2, (await GetJson(client, "/api/MilestoneType", ("filter", tag))).GetProperty("total").GetInt32());

            Assert.Equal(HttpStatusCode.BadRequest, (await client.DeleteAsync("/api/MilestoneSubCategory/0")).StatusCode);
            // review is deleted; it has no milestone types under it at this point.
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/MilestoneSubCategory/{review}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await client.DeleteAsync("/api/MilestoneCategory/0")).StatusCode);
            // A category with no subcategories is made just to be deleted, so the remaining tagged
            // categories are still engineering and procurement.
            var emptyCategory = await PostId(client, "/api/MilestoneCategory", new { Name = tag + " empty" });
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/MilestoneCategory/{emptyCategory}")).StatusCode);
            Assert.Equal(2, (await GetJson(client, "/api/MilestoneCategory", ("filter", tag))).GetProperty("totalCount").GetInt32());
        }

        [Fact]
        public async Task Milestone_category_operations_are_refused_until_granted_to_the_user_or_a_role_and_an_explicit_denial_wins()
        {
            var (admin, _) = await _factory.LoginAsync();
            var (client, guid) = await NewUserAsync(admin);
            // The exact text the API returns as the body of a 400 when the user lacks an
            // operation.
            var refused = "شما مجاز به انجام این عملیات نمی باشید.";
            // Without any grant, listing and reading by id on both categories and subcategories
            // answer 400 with the refusal text.
            foreach (var url in new[] { "/api/MilestoneCategory", "/api/MilestoneCategory/1", "/api/MilestoneSubCategory", "/api/MilestoneSubCategory/1" })
            {
                var response = await client.GetAsync(url);
                Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
                Assert.Equal(refused, await response.Content.ReadAsStringAsync());
            }
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("/api/MilestoneCategory", new { Name = Unique("refused") })).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsJsonAsync("/api/MilestoneSubCategory", new { Name = Unique("refused"), MilestoneCategoryID = 1 })).StatusCode);
            // The category combo needs no grant and answers 200 even now.
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/api/MilestoneCategory/GetForCombo")).StatusCode);

            // Granted to the user: only the operations named.
            await Grant(admin, guid, true, 7, 8);
            // After 7 and 8 the user can create a category and list categories, but deleting a
            // category and listing subcategories are still refused.
            var id = await PostId(client, "/api/MilestoneCategory", new { Name = Unique("granted") });
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/api/MilestoneCategory")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await client.DeleteAsync($"/api/MilestoneCategory/{id}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("/api/MilestoneSubCategory")).StatusCode);

            // Granted through a role.
            await GrantThroughRole(admin, guid, 10, 17);
            // The role's operations combine with the user's own: the subcategory list and category
            // deletion now pass.
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/api/MilestoneSubCategory")).StatusCode);
            var other = await PostId(client, "/api/MilestoneCategory", new { Name = Unique("granted") });
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/MilestoneCategory/{other}")).StatusCode);

            // A denial on the user beats the role's grant.
            await Grant(admin, guid, false, 10);
            // After denying 10 on the user, deleting a category is refused again with the refusal
            // text, while the subcategory list, given by the role's 17, still answers 200.
            var denied = await client.DeleteAsync($"/api/MilestoneCategory/{id}");
            Assert.Equal(HttpStatusCode.BadRequest, denied.StatusCode);
            Assert.Equal(refused, await denied.Content.ReadAsStringAsync());
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/api/MilestoneSubCategory")).StatusCode);
        }

        [Fact]
        public async Task Manual_is_created_with_its_uploaded_file_listed_counted_deactivated_edited_and_deleted_under_the_manual_operations()
        {
            var (admin, _) = await _factory.LoginAsync();
            var (client, guid) = await NewUserAsync(admin);
            var tag = Unique("Manual");
            // The manual type names come back in this order, with no grant needed.
            Assert.Equal(new[] { "Form", "Procedure", "Training", "User guide" }, Names(await GetJson(client, "/api/Manual/GetManualTypes")));
            // The counts are taken before anything is created, so later checks compare differences
            // and aren't thrown off by manuals from other tests.
            var before = await GetJson(client, "/api/Manual/CountOfManualType");

            // A three-byte body under form field "file", named guide.pdf, is enough for the
            // upload.
            var upload = new MultipartFormDataContent { { new ByteArrayContent(new byte[] { 1, 2, 3 }), "file", "guide.pdf" } };
            // The upload needs no grant; it returns a path under /Files/Temp/ whose last part is
            // the stored file name.
            var preview = await (await client.PostAsync("/api/Manual/UploadFile", upload)).Content.ReadFromJsonAsync<string>();
            Assert.StartsWith("/Files/Temp/", preview);
            var fileName = preview.Substring("/Files/Temp/".Length);
            // The path is checked relative to the current working directory, which is where the
            // file is expected to be stored.
            Assert.True(File.Exists(Path.Combine("Files/Temp", fileName)));

            // ManualFileName is given the full temp path returned by the upload, not the bare file
            // name.
            var guide = new { Name = tag + " guide", ManualDescription = "how to", ManualDate = "2026-12-01", ManualTypeID = 1, ManualDisabled = false, ManualFileName = preview };
            var refused = await client.PostAsJsonAsync("/api/Manual", guide);
            // Creating needs operation 18, so before the grant this answers 400 with the refusal
            // text.
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
            Assert.Equal("شما مجاز به انجام این عملیات نمی باشید.", await refused.Content.ReadAsStringAsync());

            await Grant(admin, guid, true, 18);
            await PostId(client, "/api/Manual", guide);
            // Saving moves the file from Files/Temp into a folder named after ManualTypeID, here
            // Files/Manual/1.
            Assert.True(File.Exists(Path.Combine("Files/Manual/1", fileName)));
            Assert.False(File.Exists(Path.Combine("Files/Temp", fileName)));
            // faq carries the latest ManualDate of the three and form the earliest, which fixes
            // the order the lists below expect.
            await PostId(client, "/api/Manual", new { Name = tag + " faq", ManualDate = "2026-12-05", ManualTypeID = 1, ManualDisabled = false });
            await PostId(client, "/api/Manual", new { Name = tag + " form", ManualDate = "2026-11-20", ManualTypeID = 3, ManualDisabled = false });

            // Type 1 gives the two type-1 manuals, faq before guide, so newer dates come first.
            var userGuides = await ManualList(client, 1, tag);
            Assert.Equal(new[] { tag + " faq", tag + " guide" }, Names(userGuides.GetProperty("allIssue")));
            Assert.Equal("/Files/Manual/", userGuides.GetProperty("downLoadManualPath").GetString());
            // Type 0 lists all types: with pageSize 1 and TakeIndex 2, faq and guide are skipped
            // and form, the oldest, is returned, while totalCount is 3.
            var all = await ManualList(client, 0, tag, ("pageSize", "1"), ("TakeIndex", "2"));
            Assert.Equal(3, all.GetProperty("totalCount").GetInt32());
            Assert.Equal(new[] { tag + " form" }, Names(all.GetProperty("allIssue")));
            // Index 1 is guide; its stored file name is the bare name, without the temp path.
            var stored = userGuides.GetProperty("allIssue")[1];
            Assert.Equal(fileName, stored.GetProperty("manualFileName").GetString());
            // The grid gives the date in a slash-separated form unlike the one posted, while the
            // single read below gives it back parseable as the posted date.
            Assert.Equal("1405/09/10", stored.GetProperty("manualDate").GetString());
            var manualGuid = stored.GetProperty("guid").GetString();
            var one = await GetJson(client, $"/api/Manual/{manualGuid}");
            Assert.Equal(tag + " guide", one.GetProperty("name").GetString());
            Assert.Equal(new DateTime(2026, 12, 1), DateTime.Parse(one.GetProperty("manualDate").GetString()));
            var counted = await GetJson(client, "/api/Manual/CountOfManualType");
            // Type 1 gained guide and faq, type 3 gained form.
            Assert.Equal(before.GetProperty("type1").GetInt32() + 2, counted.GetProperty("type1").GetInt32());
            Assert.Equal(before.GetProperty("type3").GetInt32() + 1, counted.GetProperty("type3").GetInt32());

            // Deactivating (EditManual) hides it from its type's list and count, not from the list of all types; again re-activates.
            Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync($"/api/Manual/DeActive/{manualGuid}/{guid}")).StatusCode);
            await Grant(admin, guid, true, 19);
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync($"/api/Manual/DeActive/{manualGuid}/{guid}")).StatusCode);
            // Once deactivated, guide drops out of the type-1 list and count but stays in the
            // all-types list, which still totals 3.
            Assert.Equal(new[] { tag + " faq" }, Names((await ManualList(client, 1, tag)).GetProperty("allIssue")));
            Assert.Equal(3, (await ManualList(client, 0, tag)).GetProperty("totalCount").GetInt32());
            Assert.Equal(before.GetProperty("type1").GetInt32() + 1, (await GetJson(client, "/api/Manual/CountOfManualType")).GetProperty("type1").GetInt32());
            // A second DeActive on the same manual turns it back on, so the type-1 list totals 2
            // again.
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync($"/api/Manual/DeActive/{manualGuid}/{guid}")).StatusCode);
            Assert.Equal(2, (await ManualList(client, 1, tag)).GetProperty("totalCount").GetInt32());

            // Editing (EditManual) changes the manual itself; a new type takes its file along to the type's folder.
            Assert.Equal(HttpStatusCode.OK, (await client.PutAsJsonAsync($"/api/Manual/{manualGuid}", guide with { Name = tag + " guide 2", ManualDate = "2026-12-03", ManualTypeID = 3, ManualFileName = fileName })).StatusCode);
            var edited = await GetJson(client, $"/api/Manual/{manualGuid}");
            Assert.Equal((tag + " guide 2", 3, new DateTime(2026, 12, 3)), (edited.GetProperty("name").GetString(), edited.GetProperty("manualTypeID").GetInt32(), DateTime.Parse(edited.GetProperty("manualDate").GetString())));
            Assert.True(File.Exists(Path.Combine("Files/Manual/3", fileName)));

            // Delete needs operation 20; afterwards the all-types list holds only faq and form.
            Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync($"/api/Manual/Delete/{manualGuid}/{guid}")).StatusCode);
            await Grant(admin, guid, true, 20);
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync($"/api/Manual/Delete/{manualGuid}/{guid}")).StatusCode);
            Assert.Equal(2, (await ManualList(client, 0, tag)).GetProperty("totalCount").GetInt32());
        }

        /// <summary>
        /// The manual type travels as the JSON body, with 0 for all types as the tests show; the
        /// filter is always sent as a header, and any paging headers follow it.
        /// </summary>
        private static async Task<JsonElement> ManualList(HttpClient client, int manualTypeId, string filter, params (string name, string value)[] headers)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, "/api/Manual/GetAllManualForGrid") { Content = JsonContent.Create(manualTypeId) };
            request.Headers.Add("filter", filter);
            foreach (var (name, value) in headers) request.Headers.Add(name, value);
            var response = await client.SendAsync(request);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return await response.Content.ReadFromJsonAsync<JsonElement>();
        }
    }
}
