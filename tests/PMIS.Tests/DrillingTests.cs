/*
 * Runs end-to-end tests of the drilling part of the API through HTTP clients from the shared
 * PmisFactory: wells, reservoirs, holes and their progress, milestones, drill and milestone plans,
 * and the weekly drilling, status and milestone reports. Each test first calls NewSiteAsync, which
 * builds a fresh project through the API and returns a Site holding every GUID and ID the test
 * needs. A unique tag goes into every name, so tests that share one database don't collide. The
 * small static helpers at the end wrap each call: Ok asserts a success status, while Id, GetJson
 * and PostJson read the JSON body, and Excel opens a downloaded workbook. Roles are tested by
 * sending the same request through clients signed in as different users.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using OfficeOpenXml;
using Xunit;

namespace PMIS.Tests
{
    // Wells, holes, milestones, drilling plans and the weekly drilling reports,
    // on a project made through the API (lookups, project, work packages, replans, baselines, schedules, a weekly report).
    [Collection("api")]
    public class DrillingTests
    {
        /// <summary>
        /// GUID of the administrator, sent as the user segment of routes and bodies whenever the
        /// test acts through the default client from LoginAsync().
        /// </summary>
        const string Admin = "11111111-1111-1111-1111-111111111111";
        /// <summary>
        /// Shared by every test in the "api" collection; xUnit runs the tests of one collection one
        /// after another, not in parallel.
        /// </summary>
        private readonly PmisFactory _factory;
        public DrillingTests(PmisFactory factory) { _factory = factory; }

        /// <summary>
        /// Per-test state filled in by NewSiteAsync; which fields are set depends on its plans,
        /// report and schedule flags, and the rest stay null or zero.
        /// </summary>
        class Site
        {
            public HttpClient Client;
            /// <summary>
            /// Tag is the random eight-character suffix in every name of the site; WP*, Well*, the
            /// plans, WeeklyReport, Executor and Contractor hold GUIDs as strings, exactly as the
            /// API returns them.
            /// </summary>
            public string Tag, ProjectGUID, WP1, WP2, Well1, Well2, ActivePlan, DraftPlan, WeeklyReport, Executor, Contractor;
            public int ProjectID, WellID1, WellID2, WeekNo, HoleID, CasingID, StatusWorking, StatusDone, MilestoneType1, MilestoneType2;
            /// <summary>
            /// Keyed by the user GUIDs in Executor and Contractor; As throws KeyNotFoundException
            /// for any other user.
            /// </summary>
            public System.Collections.Generic.Dictionary<string, HttpClient> Clients = new System.Collections.Generic.Dictionary<string, HttpClient>();
            // the client signed in as that user: the API takes the caller from the token
            public HttpClient As(string user) => Clients[user];
        }

        // ---------- Well ----------

        [Fact]
        public async Task Well_grid_filter_paging_combos_get_update_and_admin_only_delete()
        {
            // Without plans the site has two wells (A- in WP1, B- in WP2) and no milestones, plans
            // or reports.
            var s = await NewSiteAsync(plans: false);
            var c = s.Client;
            // The grid response wraps its rows as "data" with a "dataTotalCount" field.
            var grid = await GetJson(c, $"/api/Well/GetAllWellByProjectGUIDForGrid/{s.ProjectGUID}");
            Assert.Equal(2, grid.GetProperty("dataTotalCount").GetInt32());
            // Filter and paging go as request headers (see GetJson), not as query parameters;
            // filtering on "B-"+Tag leaves only the second well, so the count is 1.
            var paged = await GetJson(c, $"/api/Well/GetAllWellByProjectGUIDForGrid/{s.ProjectGUID}", ("filter", "B-" + s.Tag), ("pageSize", "1"), ("TakeIndex", "0"));
            Assert.Equal(1, paged.GetProperty("dataTotalCount").GetInt32());
            Assert.Equal(s.Well2, paged.GetProperty("data")[0].GetProperty("guid").GetString());
            // The combo is a bare array of both wells; the next two combos are empty because no
            // drill plan or drilling progress exists yet.
            Assert.Equal(2, (await GetJson(c, $"/api/Well/GetAllWellByProjectGUIDForCombo/{s.ProjectGUID}")).GetArrayLength());
            Assert.Equal(0, (await GetJson(c, $"/api/Well/GetAllWellExistPlanByProjectGUIDForCombo/{s.ProjectGUID}")).GetArrayLength());
            Assert.Equal(0, (await GetJson(c, $"/api/Well/GetAllStartedWellByProjectGUIDForCombo/{s.ProjectGUID}")).GetArrayLength());

            var one = await GetJson(c, $"/api/Well/{s.Well1}");
            Assert.Equal(s.WP1, one.GetProperty("workPackageGUID").GetString());
            // The well's work package number is looked up through the well, here WP1's number.
            Assert.Equal("WP1-" + s.Tag, (await GetJson(c, $"/api/Well/GetWorkPackageByWellGUID/{s.Well1}")).GetProperty("workPackageNo").GetString());

            // A PUT with WP2's GUID moves the well to the other work package; the well type is
            // read back from the GET so it stays unchanged.
            var put = await c.PutAsJsonAsync($"/api/Well/{s.Well1}", new { WorkPackageGUID = s.WP2, WellTypeID = one.GetProperty("wellTypeID").GetInt32(), Name = "A2-" + s.Tag, WellLocation = "East" });
            Assert.Equal(HttpStatusCode.OK, put.StatusCode);
            one = await GetJson(c, $"/api/Well/{s.Well1}");
            Assert.Equal("A2-" + s.Tag, one.GetProperty("name").GetString());
            Assert.Equal(s.WP2, one.GetProperty("workPackageGUID").GetString());

            // Same route and same Admin segment as the next call; only the signed-in user differs,
            // so the refusal comes from the token's user (the executor) and not from the route.
            var refused = await s.As(s.Executor).DeleteAsync($"/api/Well/{s.Well2}/{Admin}");
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
            // The default client's delete succeeds, which leaves one well in the combo.
            Assert.Equal(HttpStatusCode.OK, (await c.DeleteAsync($"/api/Well/{s.Well2}/{Admin}")).StatusCode);
            Assert.Equal(1, (await GetJson(c, $"/api/Well/GetAllWellByProjectGUIDForCombo/{s.ProjectGUID}")).GetArrayLength());
        }

        // ---------- WellReservoir ----------

        [Fact]
        public async Task WellReservoir_replaces_the_selection_and_marks_the_target()
        {
            // Reservoir IDs 1 and 2 are sent without being created here, so they must already
            // exist in the database.
            var s = await NewSiteAsync(plans: false);
            var c = s.Client;
            // Both reservoirs selected, with 2 marked as the target.
            await Ok(c.PostAsJsonAsync("/api/WellReservoir", new { WellGUID = s.Well1, TargerReservoirID = 2, WellReservoirs = new[] { new { ReservoirID = 1, isSelected = true }, new { ReservoirID = 2, isSelected = true } } }));
            var r = await GetJson(c, $"/api/WellReservoir/GetAllWellReservoirByWellGUIDForGrid/{s.Well1}");
            Assert.Equal(2, r.GetProperty("targetReservoirID").GetInt32());
            // The grid may also list reservoirs outside the saved selection, so only IDs 1 and 2
            // are checked.
            Assert.All(r.GetProperty("allWellReservoir").EnumerateArray().Where(x => x.GetProperty("reservoirID").GetInt32() <= 2), x => Assert.True(x.GetProperty("isSelected").GetBoolean()));

            // A second save with reservoir 2 unselected and the target moved to 1 replaces the
            // earlier selection instead of adding to it.
            await Ok(c.PostAsJsonAsync("/api/WellReservoir", new { WellGUID = s.Well1, TargerReservoirID = 1, WellReservoirs = new[] { new { ReservoirID = 1, isSelected = true }, new { ReservoirID = 2, isSelected = false } } }));
            r = await GetJson(c, $"/api/WellReservoir/GetAllWellReservoirByWellGUIDForGrid/{s.Well1}");
            Assert.Equal(1, r.GetProperty("targetReservoirID").GetInt32());
            var rows = r.GetProperty("allWellReservoir").EnumerateArray().ToList();
            Assert.True(rows.Single(x => x.GetProperty("reservoirID").GetInt32() == 1).GetProperty("isSelected").GetBoolean());
            Assert.False(rows.Single(x => x.GetProperty("reservoirID").GetInt32() == 2).GetProperty("isSelected").GetBoolean());
        }

        // ---------- WellHole, WellHoleProgress ----------

        [Fact]
        public async Task WellHole_crud_with_paging_and_no_delete_once_approved()
        {
            // Both holes go on Well1 with different depths, because AddHole finds its new hole by
            // depth.
            var s = await NewSiteAsync(plans: false);
            var c = s.Client;
            var h1 = await AddHole(s, s.Well1, 500);
            var h2 = await AddHole(s, s.Well1, 1500);
            // Page size 1 and take index 1 ask for the second page; total_count still counts both
            // holes, and that page holds the 500 hole.
            var grid = await GetJson(c, $"/api/WellHole/GetAllWellHoleByWellGUIDForGrid/{s.Well1}", ("pageSize", "1"), ("TakeIndex", "1"));
            Assert.Equal(2, grid.GetProperty("total_count").GetInt32());
            Assert.Equal(500, grid.GetProperty("data")[0].GetProperty("holeDepthEnd").GetDecimal());

            // The PUT also changes HoleTypeID from 1 to 2 while moving the end depth from 1500 to
            // 1600.
            Assert.Equal(HttpStatusCode.OK, (await c.PutAsJsonAsync($"/api/WellHole/{h2}", new { WellGUID = s.Well1, HoleID = s.HoleID, CasingID = s.CasingID, HoleTypeID = 2, HoleDepthEnd = 1600 })).StatusCode);
            Assert.Equal(1600, (await GetJson(c, $"/api/WellHole/{h2}")).GetProperty("holeDepthEnd").GetDecimal());

            // Progress is saved against the hole GUID; it has a start but no end date.
            await Ok(c.PostAsJsonAsync("/api/WellHole/SaveProgress", new { GUID = h1, WellGUID = s.Well1, StartDate = DateTime.Today.AddDays(-3), StartTime = "08:00:00", NonProductiveTime = 2, RealExactDepth = 480 }));
            await Ok(c.GetAsync($"/api/WellHole/Approve/{h1}"));
            // Once h1 is approved it can't be deleted (BadRequest); unapproved h2 still can, so
            // one hole remains.
            Assert.Equal(HttpStatusCode.BadRequest, (await c.DeleteAsync($"/api/WellHole/{h1}")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await c.DeleteAsync($"/api/WellHole/{h2}")).StatusCode);
            Assert.Equal(1, (await GetJson(c, $"/api/WellHole/GetAllWellHoleByWellGUIDForGrid/{s.Well1}")).GetProperty("total_count").GetInt32());
        }

        /// <summary>
        /// Checks the progress grid from the contractor's and the executor's side: dates shown in
        /// the Persian calendar, edit and approve rights per role and per row, and the Excel
        /// export.
        /// </summary>
        [Fact]
        public async Task WellHoleProgress_saves_dates_gives_each_role_its_rights_approves_and_exports()
        {
            var s = await NewSiteAsync(plans: false);
            var c = s.Client;
            var h1 = await AddHole(s, s.Well1, 500);
            // A hole on Well2 without saved progress gives a second grid row whose rights differ
            // from h1's.
            await AddHole(s, s.Well2, 700);
            var start = DateTime.Today.AddDays(-10);
            // The end is four days after the start, and RealExactDepth 505.5 is read back as a
            // decimal and as the Excel text "505.5".
            await Ok(c.PostAsJsonAsync("/api/WellHole/SaveProgress", new { GUID = h1, WellGUID = s.Well1, StartDate = start, StartTime = "08:30:00", EndDate = start.AddDays(4), EndTime = "17:00:00", NonProductiveTime = 12, RealExactDepth = 505.5 }));

            // The route carries the contractor's own GUID, and the request goes out under that
            // contractor's token.
            var forContractor = (await GetJson(s.As(s.Contractor), $"/api/WellHole/WellHoleProgress/{s.ProjectGUID}/{s.Contractor}")).GetProperty("data");
            Assert.Equal(2, forContractor.GetArrayLength());
            var row = forContractor.EnumerateArray().Single(x => x.GetProperty("guid").GetString() == h1);
            Assert.Equal(505.5m, row.GetProperty("realExactDepth").GetDecimal());
            Assert.Equal(Persian(start), row.GetProperty("startShamsiDate").GetString());
            // The contractor may edit an unapproved row but not approve it.
            Assert.True(row.GetProperty("canEdit").GetBoolean());
            Assert.False(row.GetProperty("canApprove").GetBoolean());
            // The executor may approve h1, which has progress saved, but not the Well2 hole, which
            // has none.
            var forExecutor = (await GetJson(s.As(s.Executor), $"/api/WellHole/WellHoleProgress/{s.ProjectGUID}/{s.Executor}")).GetProperty("data");
            Assert.True(forExecutor.EnumerateArray().Single(x => x.GetProperty("guid").GetString() == h1).GetProperty("canApprove").GetBoolean());
            Assert.False(forExecutor.EnumerateArray().Single(x => x.GetProperty("guid").GetString() != h1).GetProperty("canApprove").GetBoolean());

            // After the admin approves h1 the contractor sees it as approved and can no longer
            // edit it.
            await Ok(c.GetAsync($"/api/WellHole/Approve/{h1}"));
            forContractor = (await GetJson(s.As(s.Contractor), $"/api/WellHole/WellHoleProgress/{s.ProjectGUID}/{s.Contractor}")).GetProperty("data");
            row = forContractor.EnumerateArray().Single(x => x.GetProperty("guid").GetString() == h1);
            Assert.True(row.GetProperty("isApprove").GetBoolean());
            Assert.False(row.GetProperty("canEdit").GetBoolean());

            // Rows 1 and 2 of the sheet hold the title and headers, so well rows start at row 3, A
            // before B; column 12 holds the real depth.
            var sheet = await Excel(await c.GetAsync($"/api/WellHole/DownloadExcelFile/{s.ProjectGUID}/{Admin}"));
            Assert.Equal("Project " + s.Tag, sheet.Cells[1, 1].Text);
            Assert.Equal("A-" + s.Tag, sheet.Cells[3, 1].Text);
            Assert.Equal("505.5", sheet.Cells[3, 12].Text);
            Assert.Equal("B-" + s.Tag, sheet.Cells[4, 1].Text);
        }

        // ---------- WellMilestone ----------

        [Fact]
        public async Task WellMilestone_syncs_the_selected_types_and_keeps_those_in_use()
        {
            var s = await NewSiteAsync(plans: true);
            var c = s.Client;
            // Well2 gets type 1 selected and type 2 unselected; NewSiteAsync had selected both.
            await Ok(SyncMilestones(c, s.Well2, (s.MilestoneType1, true, false), (s.MilestoneType2, false, false)));
            var rows = MilestoneRows(await GetJson(c, $"/api/WellMilestone/GetAllWellMilestoneByWellGUIDForGrid/{s.Well2}"));
            Assert.True(rows[s.MilestoneType1].GetProperty("isSelected").GetBoolean());
            Assert.False(rows[s.MilestoneType2].GetProperty("isSelected").GetBoolean());

            // a milestone with a plan is not removed by the sync
            var plan = (await GetJson(c, $"/api/WellMilestonePlan/GetAllWellMilestonePlanByProjectReplaneGUIDForPlannig/{s.DraftPlan}")).GetProperty("data");
            // Picks Well2's remaining milestone (type 1) from the draft plan grid and gives it a
            // finish date, so it is used in a plan.
            var wm = plan.EnumerateArray().Single(x => x.GetProperty("wellGUID").GetString() == s.Well2).GetProperty("wellMilestoneGUID").GetString();
            await Ok(c.PostAsJsonAsync("/api/WellMilestonePlan", new { ProjectReplanGUID = s.DraftPlan, WellMilestonePlans = new[] { new { WellMilestoneGUID = wm, Finish = DateTime.Today } } }));
            rows = MilestoneRows(await GetJson(c, $"/api/WellMilestone/GetAllWellMilestoneByWellGUIDForGrid/{s.Well2}"));
            Assert.True(rows[s.MilestoneType1].GetProperty("usedInPlan").GetBoolean());
            // This sync sends type 1 as unselected, yet it comes back selected because it has a
            // plan; type 2 is selected again.
            await Ok(SyncMilestones(c, s.Well2, (s.MilestoneType1, false, true), (s.MilestoneType2, true, false)));
            rows = MilestoneRows(await GetJson(c, $"/api/WellMilestone/GetAllWellMilestoneByWellGUIDForGrid/{s.Well2}"));
            Assert.True(rows[s.MilestoneType1].GetProperty("isSelected").GetBoolean());
            Assert.True(rows[s.MilestoneType2].GetProperty("isSelected").GetBoolean());

            // one milestone by its GUID: get, change its type, delete
            plan = (await GetJson(c, $"/api/WellMilestonePlan/GetAllWellMilestonePlanByProjectReplaneGUIDForPlannig/{s.DraftPlan}")).GetProperty("data");
            // The other Well2 milestone is the newly selected type 2 row, found in the draft plan
            // grid by ruling out wm.
            var other = plan.EnumerateArray().Single(x => x.GetProperty("wellGUID").GetString() == s.Well2 && x.GetProperty("wellMilestoneGUID").GetString() != wm).GetProperty("wellMilestoneGUID").GetString();
            Assert.Equal(s.MilestoneType2, (await GetJson(c, $"/api/WellMilestone/{other}")).GetProperty("wellMilestoneTypeID").GetInt32());
            // Deleting the milestone by its GUID clears the type 2 selection for the well.
            await Ok(c.DeleteAsync($"/api/WellMilestone/{other}"));
            rows = MilestoneRows(await GetJson(c, $"/api/WellMilestone/GetAllWellMilestoneByWellGUIDForGrid/{s.Well2}"));
            Assert.False(rows[s.MilestoneType2].GetProperty("isSelected").GetBoolean());
            // The PUT gives wm (type 1 until now) type 2, which the next GET confirms.
            Assert.Equal(HttpStatusCode.OK, (await c.PutAsJsonAsync($"/api/WellMilestone/{wm}", new { WellGUID = s.Well2, WellMilestoneTypeID = s.MilestoneType2 })).StatusCode);
            Assert.Equal(s.MilestoneType2, (await GetJson(c, $"/api/WellMilestone/{wm}")).GetProperty("wellMilestoneTypeID").GetInt32());
        }

        // ---------- WellDrillPlan ----------

        [Fact]
        public async Task WellDrillPlan_is_saved_on_the_draft_refused_on_the_active_plan_and_applied_to_it()
        {
            // plans: true gives an active replan (ActivePlan) and a draft (DraftPlan), each well
            // carrying both milestone types.
            var s = await NewSiteAsync(plans: true);
            var c = s.Client;
            // A 1600 hole on Well1 gives the maxDrillDepth asserted below.
            await AddHole(s, s.Well1, 1600);
            // Drill plans can't be written straight to the active replan; the request is refused.
            var refused = await c.PostAsJsonAsync("/api/WellDrillPlan", new { ProjectReplanGUID = s.ActivePlan, WellDrillPlans = new[] { new { WellID = s.WellID1, ReportNO = 1, DrilledDepth = 100m } } });
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);

            // Two report numbers for Well1 on the draft; the body uses the integer well ID, not
            // the GUID.
            await Ok(c.PostAsJsonAsync("/api/WellDrillPlan", new { ProjectReplanGUID = s.DraftPlan, WellDrillPlans = new[] { new { WellID = s.WellID1, ReportNO = 1, DrilledDepth = 100m }, new { WellID = s.WellID1, ReportNO = 2, DrilledDepth = 400m } } }));
            var draft = (await GetJson(c, $"/api/WellDrillPlan/GetAllWellDrillPlanByWellGUID/{s.Well1}/{s.DraftPlan}")).GetProperty("data");
            Assert.Equal(400m, draft.EnumerateArray().Single(x => x.GetProperty("reportNO").GetInt32() == 2).GetProperty("drilledDepth").GetDecimal());
            Assert.True(draft[0].GetProperty("canEdit").GetBoolean());
            // maxDrillDepth equals the HoleDepthEnd of the well's hole (1600).
            Assert.Equal(1600m, draft[0].GetProperty("maxDrillDepth").GetDecimal());
            // Only Well1 has a drill plan, so it is the single entry in the combo of wells with a
            // plan.
            Assert.Equal(s.Well1, Assert.Single((await GetJson(c, $"/api/Well/GetAllWellExistPlanByProjectGUIDForCombo/{s.ProjectGUID}")).EnumerateArray()).GetProperty("guid").GetString());

            // ApplyProgress copies the draft's rows for Well1 into the active replan, where they
            // are read-only (canEdit false).
            await Ok(c.GetAsync($"/api/WellDrillPlan/ApplyProgress/{s.Well1}/{s.DraftPlan}"));
            var active = (await GetJson(c, $"/api/WellDrillPlan/GetAllWellDrillPlanByWellGUID/{s.Well1}/{s.ActivePlan}")).GetProperty("data");
            Assert.Equal(100m, active.EnumerateArray().Single(x => x.GetProperty("reportNO").GetInt32() == 1).GetProperty("drilledDepth").GetDecimal());
            Assert.False(active[0].GetProperty("canEdit").GetBoolean());
            // The planning grid lists both wells of the project, including Well2, which has no
            // plan.
            var planning = (await GetJson(c, $"/api/Well/GetAllWellByProjectGUIDForPlannigGrid/{s.ProjectGUID}/{s.ActivePlan}")).GetProperty("data");
            Assert.Equal(2, planning.GetArrayLength());

            // a draft baseline that none of the project's reports falls in
            await Ok(c.PostAsJsonAsync("/api/WorkPackageBaseline", new[] { new { WorkPackageGUID = s.WP2, WpBaselineNo = 1, WpPrice = 40m, WpBaselineStart = DateTime.Today.AddYears(20), WpBaselineFinish = DateTime.Today.AddYears(21) } }));
            // Saving Well2's drill plan still succeeds after that baseline is added.
            await Ok(c.PostAsJsonAsync("/api/WellDrillPlan", new { ProjectReplanGUID = s.DraftPlan, WellDrillPlans = new[] { new { WellID = s.WellID2, ReportNO = 1, DrilledDepth = 50m } } }));
        }

        [Fact]
        public async Task WellDrillPlan_upload_parses_report_numbers_and_depths_and_skips_other_files()
        {
            // Needs no site: the upload only parses the workbook, so the default login is enough.
            var (c, _) = await _factory.LoginAsync();
            using var package = new ExcelPackage();
            var ws = package.Workbook.Worksheets.Add("Plan");
            // Row 1 is a header row and is not returned.
            ws.Cells[1, 1].Value = "ReportNO"; ws.Cells[1, 2].Value = "Depth";
            // 150.12345 comes back as 150.123, three decimal places.
            ws.Cells[2, 1].Value = 1; ws.Cells[2, 2].Value = 150.12345;
            // A report number without a depth comes back with depth 0.
            ws.Cells[3, 1].Value = 2;
            // A depth without a report number produces no row.
            ws.Cells[4, 2].Value = 999;
            ws.Cells[5, 1].Value = 3; ws.Cells[5, 2].Value = 900;
            // The multipart form carries the workbook under "file" and a text part named
            // notes.txt, which produces no rows.
            var form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(package.GetAsByteArray()), "file", "plan.xlsx");
            form.Add(new StringContent("not a workbook"), "other", "notes.txt");
            var rows = await (await Ok(c.PostAsync("/api/WellDrillPlan/UploadFile", form))).Content.ReadFromJsonAsync<JsonElement>();
            // Three rows in sheet order: report 1 from row 2, report 2 from row 3, report 3 from
            // row 5.
            Assert.Equal(new[] { (1, 150.123m), (2, 0m), (3, 900m) },
                rows.EnumerateArray().Select(x => (x.GetProperty("reportNO").GetInt32(), x.GetProperty("drilledDepth").GetDecimal())).ToArray());
        }

        // ---------- WellMilestonePlan ----------

        [Fact]
        public async Task WellMilestonePlan_saved_on_a_draft_and_applied_only_from_a_draft()
        {
            // Each well of the site has two milestone types, so the draft's planning grid has 2 ×
            // 2 = 4 rows.
            var s = await NewSiteAsync(plans: true);
            var c = s.Client;
            var grid = (await GetJson(c, $"/api/WellMilestonePlan/GetAllWellMilestonePlanByProjectReplaneGUIDForPlannig/{s.DraftPlan}")).GetProperty("data");
            Assert.Equal(4, grid.GetArrayLength());
            var finish = DateTime.Today.AddDays(7);
            // Every milestone gets the same finish, a week from today.
            var plans = grid.EnumerateArray().Select(x => new { WellMilestoneGUID = x.GetProperty("wellMilestoneGUID").GetString(), Finish = (DateTime?)finish }).ToArray();
            // Saving milestone plans on the active replan is refused, while the same body on the
            // draft succeeds.
            Assert.Equal(HttpStatusCode.BadRequest, (await c.PostAsJsonAsync("/api/WellMilestonePlan", new { ProjectReplanGUID = s.ActivePlan, WellMilestonePlans = plans })).StatusCode);
            await Ok(c.PostAsJsonAsync("/api/WellMilestonePlan", new { ProjectReplanGUID = s.DraftPlan, WellMilestonePlans = plans }));
            grid = (await GetJson(c, $"/api/WellMilestonePlan/GetAllWellMilestonePlanByProjectReplaneGUIDForPlannig/{s.DraftPlan}")).GetProperty("data");
            // Finish dates come back as shamsiFinish, in the same year/month/day format that
            // Persian builds.
            Assert.All(grid.EnumerateArray(), x => Assert.Equal(Persian(finish), x.GetProperty("shamsiFinish").GetString()));

            // ApplyPlan is refused when its source is the active replan and only accepted from the
            // draft.
            Assert.Equal(HttpStatusCode.BadRequest, (await c.GetAsync($"/api/WellMilestonePlan/ApplyPlan/{s.ActivePlan}/{s.Well1}")).StatusCode);
            await Ok(c.GetAsync($"/api/WellMilestonePlan/ApplyPlan/{s.DraftPlan}/{s.Well1}"));
            var active = (await GetJson(c, $"/api/WellMilestonePlan/GetAllWellMilestonePlanByProjectReplaneGUIDForPlannig/{s.ActivePlan}")).GetProperty("data");
            Assert.All(active.EnumerateArray(), x => Assert.Equal(Persian(finish), x.GetProperty("shamsiFinish").GetString()));
            // After the apply, the combo of wells with milestones on the active replan holds both
            // wells.
            Assert.Equal(2, (await GetJson(c, $"/api/Well/GetAllHaveMilestoneWellByProjectGUIDForCombo/{s.ProjectGUID}/{s.ActivePlan}")).GetArrayLength());
        }

        // ---------- WellDrillProgress ----------

        [Fact]
        public async Task WellDrillProgress_keeps_one_row_set_per_role_with_plan_and_comment_and_exports()
        {
            // report: true also generates the weekly report for the latest week, and the schedule
            // lets the contractor and executor write to it.
            var s = await NewSiteAsync(plans: true, report: true);
            var c = s.Client;
            // An 800 plan for Well1 at the report's week number, applied to the active replan,
            // gives the planDrilledDepth read below.
            await PlanAndApply(s, s.WellID1, 800m);
            // The admin writes the user-type-4 version; Well2 is sent without a depth, so its
            // depth reads back as null.
            await Ok(c.PostAsJsonAsync("/api/WellDrillProgress", new { ViewForUserTypeID = 4, UserGUID = Admin, WeeklyReportGUID = s.WeeklyReport, Comment = "contractor says", WellDrillProgresses = new object[] { new { WellGUID = s.Well1, DrilledDepth = 750m, NTPValue = 5m }, new { WellGUID = s.Well2 } } }));
            var asContractor = await GetJson(c, $"/api/WellDrillProgress/GetAllByProjectGUIDWeeklyReportGUID/{s.ProjectGUID}/{s.WeeklyReport}/{Admin}/4");
            Assert.Equal("contractor says", asContractor.GetProperty("comment").GetString());
            var w1 = asContractor.GetProperty("wellDrillProgresses").EnumerateArray().Single(x => x.GetProperty("wellGUID").GetString() == s.Well1);
            Assert.Equal(750m, w1.GetProperty("drilledDepth").GetDecimal());
            Assert.Equal(800m, w1.GetProperty("planDrilledDepth").GetDecimal());
            // The Well2 row exists but its drilledDepth is JSON null.
            Assert.Equal(JsonValueKind.Null, asContractor.GetProperty("wellDrillProgresses").EnumerateArray().Single(x => x.GetProperty("wellGUID").GetString() == s.Well2).GetProperty("drilledDepth").ValueKind);

            // the executor's version is separate; an update by GUID replaces the contractor's value
            var asExecutor = await GetJson(c, $"/api/WellDrillProgress/GetAllByProjectGUIDWeeklyReportGUID/{s.ProjectGUID}/{s.WeeklyReport}/{Admin}/3");
            // Nothing was saved for user type 3, so every depth in that view is null.
            Assert.All(asExecutor.GetProperty("wellDrillProgresses").EnumerateArray(), x => Assert.Equal(JsonValueKind.Null, x.GetProperty("drilledDepth").ValueKind));
            // The contractor sends w1's GUID, which updates that row to 760 and NTP 6; the Well2
            // row without a GUID gets depth 10.
            await Ok(s.As(s.Contractor).PostAsJsonAsync("/api/WellDrillProgress", new { ViewForUserTypeID = 4, UserGUID = s.Contractor, WeeklyReportGUID = s.WeeklyReport, WellDrillProgresses = new object[] { new { GUID = w1.GetProperty("guid").GetString(), WellGUID = s.Well1, DrilledDepth = 760m, NTPValue = 6m }, new { WellGUID = s.Well2, DrilledDepth = 10m } } }));
            var rows = (await GetJson(c, $"/api/WellDrillProgress/GetAllByProjectGUIDWeeklyReportGUID/{s.ProjectGUID}/{s.WeeklyReport}/{Admin}/4")).GetProperty("wellDrillProgresses");
            // Rows come back with Well1 first, then Well2.
            Assert.Equal(new[] { 760m, 10m }, rows.EnumerateArray().Select(x => x.GetProperty("drilledDepth").GetDecimal()).ToArray());
            // With drilling progress saved, Well1 now appears in the combo of started wells.
            Assert.Single((await GetJson(c, $"/api/Well/GetAllStartedWellByProjectGUIDForCombo/{s.ProjectGUID}")).EnumerateArray().Where(x => x.GetProperty("guid").GetString() == s.Well1));

            var sheet = await Excel(await c.GetAsync($"/api/WellDrillProgress/DownloadExcelFile/{s.ProjectGUID}/{s.WeeklyReport}/{Admin}/4"));
            Assert.StartsWith("Project " + s.Tag, sheet.Cells[1, 1].Text);
            // Row 3 is the first data row; columns 2, 4, 5 and 6 hold the well name, plan depth,
            // drilled depth and NTP.
            Assert.Equal(new[] { "A-" + s.Tag, "800", "760", "6" }, new[] { sheet.Cells[3, 2].Text, sheet.Cells[3, 4].Text, sheet.Cells[3, 5].Text, sheet.Cells[3, 6].Text });
            // depth reached by the contractor's rows (760 + 10) and by the plan (800), over the plan's final depth (800)
            var percents = (await GetJson(s.As(s.Contractor), $"/api/WellDrillProgress/GetCurrentWeekPercents/{s.ProjectGUID}/{s.WeeklyReport}/{s.Contractor}")).GetProperty("currentWeekPercents");
            // Actual: (760 + 10) / 800 × 100 = 96.25; plan: 800 / 800 × 100 = 100.
            Assert.Equal((100m, 96.25m), (percents.GetProperty("plan").GetDecimal(), percents.GetProperty("actual").GetDecimal()));
        }

        [Fact]
        public async Task Weekly_drilling_entries_are_refused_outside_the_schedule_to_other_roles_and_for_an_unknown_report()
        {
            // schedule: false means no user-type schedule exists for the project, so entries from
            // the contractor and executor are refused.
            var s = await NewSiteAsync(plans: true, report: true, schedule: false);
            var c = s.Client;
            var outside = await s.As(s.Contractor).PostAsJsonAsync("/api/WellDrillProgress", new { ViewForUserTypeID = 4, UserGUID = s.Contractor, WeeklyReportGUID = s.WeeklyReport, WellDrillProgresses = new[] { new { WellGUID = s.Well1, DrilledDepth = 5m } } });
            Assert.Equal(HttpStatusCode.BadRequest, outside.StatusCode);
            // The executor's status report is refused for the same reason.
            var status = await s.As(s.Executor).PostAsJsonAsync("/api/WellStatusReport", new { ViewForUserTypeID = 3, UserGUID = s.Executor, WeeklyReportGUID = s.WeeklyReport, WellStatusReports = new[] { new { WellGUID = s.Well1, CurrentWellDrillingStautsID = s.StatusWorking } } });
            Assert.Equal(HttpStatusCode.BadRequest, status.StatusCode);
            // A user of type 2, which is not in any schedule, posts a milestone progress for the
            // type 4 view and is refused.
            var deputy = await NewUserAsync(c, 2, s.Tag);
            var (asDeputy, _) = await _factory.LoginAsync("u2" + s.Tag, "pw");
            var milestones = await asDeputy.PostAsJsonAsync("/api/WellMilestoneProgress", new { ViewForUserTypeID = 4, UserGUID = deputy, WeeklyReportGUID = s.WeeklyReport, WellMilestoneProgresses = new object[0] });
            Assert.Equal(HttpStatusCode.BadRequest, milestones.StatusCode);
            // An unknown weekly report GUID gives BadRequest rather than an empty result.
            Assert.Equal(HttpStatusCode.BadRequest, (await c.GetAsync($"/api/WellDrillProgress/GetAllByProjectGUIDWeeklyReportGUID/{s.ProjectGUID}/{Guid.NewGuid()}/{Admin}/4")).StatusCode);
            // the admin is not bound by the schedule
            await Ok(c.PostAsJsonAsync("/api/WellDrillProgress", new { ViewForUserTypeID = 4, UserGUID = Admin, WeeklyReportGUID = s.WeeklyReport, WellDrillProgresses = new[] { new { WellGUID = s.Well1, DrilledDepth = 5m } } }));
        }

        // ---------- WellStatusReport ----------

        [Fact]
        public async Task WellStatusReport_saves_statuses_counts_done_wells_for_the_role_and_exports()
        {
            // The schedule is in place, so the contractor may save statuses.
            var s = await NewSiteAsync(plans: true, report: true);
            var c = s.Client;
            // Well1 gets the status created with StepStatus 100, Well2 the one with StepStatus 1.
            await Ok(s.As(s.Contractor).PostAsJsonAsync("/api/WellStatusReport", new { ViewForUserTypeID = 4, UserGUID = s.Contractor, WeeklyReportGUID = s.WeeklyReport, WellStatusReports = new[] { new { WellGUID = s.Well1, CurrentWellDrillingStautsID = s.StatusDone }, new { WellGUID = s.Well2, CurrentWellDrillingStautsID = s.StatusWorking } } }));
            var rows = (await GetJson(c, $"/api/WellStatusReport/GetAllByProjectGUIDWeeklyReportGUID/{s.ProjectGUID}/{s.WeeklyReport}/{Admin}/4")).GetProperty("wellStatusReports");
            Assert.Equal(s.StatusDone, rows.EnumerateArray().Single(x => x.GetProperty("wellGUID").GetString() == s.Well1).GetProperty("currentWellDrillingStautsID").GetInt32());
            var w2 = rows.EnumerateArray().Single(x => x.GetProperty("wellGUID").GetString() == s.Well2);
            Assert.Equal(s.StatusWorking, w2.GetProperty("currentWellDrillingStautsID").GetInt32());

            var percents = (await GetJson(s.As(s.Contractor), $"/api/WellStatusReport/GetCurrentWeekPercents/{s.ProjectGUID}/{s.WeeklyReport}/{s.Contractor}")).GetProperty("currentWeekPercents");
            // Status rows are grouped under the titles "Done" and "Not Done", not under the status
            // names; one of two wells done gives 50 and 50.
            var drilling = percents.GetProperty("currentCategoryCurrentWeekPercent")[0].GetProperty("wells").EnumerateArray().ToDictionary(x => x.GetProperty("title").GetString(), x => x.GetProperty("percent").GetDouble());
            Assert.Equal(50, drilling["Done"]);
            Assert.Equal(50, drilling["Not Done"]);

            // the contractor moves well 2 to done: the row is updated by its GUID
            await Ok(s.As(s.Contractor).PostAsJsonAsync("/api/WellStatusReport", new { ViewForUserTypeID = 4, UserGUID = s.Contractor, WeeklyReportGUID = s.WeeklyReport, WellStatusReports = new[] { new { GUID = w2.GetProperty("guid").GetString(), WellGUID = s.Well2, CurrentWellDrillingStautsID = s.StatusDone } } }));
            // With both wells done only the "Done" entry remains, 2 of 2 wells, 100 percent.
            percents = (await GetJson(s.As(s.Contractor), $"/api/WellStatusReport/GetCurrentWeekPercents/{s.ProjectGUID}/{s.WeeklyReport}/{s.Contractor}")).GetProperty("currentWeekPercents");
            var done = Assert.Single(percents.GetProperty("currentCategoryCurrentWeekPercent")[0].GetProperty("wells").EnumerateArray());
            // countOfWell is the number of wells in the entry, so both wells now count.
            Assert.Equal(("Done", 100d, 2), (done.GetProperty("title").GetString(), done.GetProperty("percent").GetDouble(), done.GetProperty("countOfWell").GetInt32()));
            // the administrator, who has no version, sees them as the executor does
            Assert.Equal(HttpStatusCode.OK, (await c.GetAsync($"/api/WellStatusReport/GetCurrentWeekPercents/{s.ProjectGUID}/{s.WeeklyReport}/{Admin}")).StatusCode);

            var sheet = await Excel(await c.GetAsync($"/api/WellStatusReport/DownloadExcelFile/{s.ProjectGUID}/{s.WeeklyReport}/{Admin}/4"));
            Assert.Equal("A-" + s.Tag, sheet.Cells[3, 1].Text);
            // Row 4 is Well2 and column 8 its status name, prefixed with U+202B, the Unicode
            // right-to-left embedding character.
            Assert.Equal("\u202BDone " + s.Tag, sheet.Cells[4, 8].Text);
        }

        // ---------- WellMilestoneProgress ----------

        [Fact]
        public async Task WellMilestoneProgress_saves_finish_dates_with_evidence_shows_history_and_exports()
        {
            // The site's four milestones (two wells × two types) have no baseline dates set, and
            // nothing is reported yet.
            var s = await NewSiteAsync(plans: true, report: true);
            var c = s.Client;
            // One filter object is reused for the reads and the Excel download; category 0 with
            // ShowAll true returns every milestone.
            var f = new { UserGUID = Admin, ProjectGUID = s.ProjectGUID, WeeklyReportGUID = s.WeeklyReport, ViewForUserTypeID = 4, ShowAll = true, WellMilestoneTypeCategoryID = 0 };
            var rows = (await PostJson(c, "/api/WellMilestoneProgress/GetAllByProjectGUIDWeeklyReportGUID", f)).GetProperty("allWellMilestoneProgress");
            Assert.Equal(4, rows.GetArrayLength());
            Assert.All(rows.EnumerateArray(), x => Assert.True(x.GetProperty("notStarted").GetBoolean()));
            // The spud and completion rows are taken by their position, which relies on the order
            // the API returns.
            var spud = rows[0].GetProperty("milestoneBaselineGuid").GetString();
            var completion = rows[1].GetProperty("milestoneBaselineGuid").GetString();

            var upload = new MultipartFormDataContent();
            upload.Add(new ByteArrayContent(new byte[] { 1, 2, 3 }), "file", "evidence.pdf");
            // The upload returns the stored file name, which still ends in ".pdf"; the save below
            // refers to that name.
            var doc = await (await Ok(c.PostAsync($"/api/WellMilestoneProgress/UploadDocs/{s.WeeklyReport}/{Admin}", upload))).Content.ReadFromJsonAsync<string>();
            Assert.EndsWith(".pdf", doc);
            var done = DateTime.Today.AddDays(-7); // on or before the week's effective date, whatever the weekday
            // Spud gets a past date with the document; completion gets a date 30 days on, after
            // the week's effective date.
            await Ok(c.PostAsJsonAsync("/api/WellMilestoneProgress", new { ViewForUserTypeID = 4, UserGUID = Admin, WeeklyReportGUID = s.WeeklyReport, Comment = "ok", WellMilestoneProgresses = new object[] { new { MilestoneBaselineGuid = spud, Finish = (DateTime?)done, NewDocument = doc }, new { MilestoneBaselineGuid = completion, Finish = (DateTime?)DateTime.Today.AddDays(30) } } }));

            rows = (await PostJson(c, "/api/WellMilestoneProgress/GetAllByProjectGUIDWeeklyReportGUID", f)).GetProperty("allWellMilestoneProgress");
            var spudRow = rows[0];
            Assert.Equal(Persian(done), spudRow.GetProperty("actualFinish").GetString());
            Assert.Equal(doc, spudRow.GetProperty("savedDocument").GetString());
            // Saving moves the file out of Files/Upload into Files/WellEvidence/<ProjectID>/,
            // which is why the site reads ProjectID.
            Assert.Equal($"/Files/WellEvidence/{s.ProjectID}/{doc}", spudRow.GetProperty("savedDownloadURL").GetString());
            Assert.True(File.Exists(Path.Combine("Files", "WellEvidence", s.ProjectID.ToString(), doc)));
            Assert.False(File.Exists(Path.Combine("Files", "Upload", doc)));
            Assert.Equal(JsonValueKind.Null, rows[1].GetProperty("actualFinish").ValueKind); // a date after the effective date is a forecast
            Assert.False(rows[1].GetProperty("notStarted").GetBoolean());
            // The type 3 view has no saved version, so spud is still not started there.
            var executorView = (await PostJson(c, "/api/WellMilestoneProgress/GetAllByProjectGUIDWeeklyReportGUID", new { UserGUID = Admin, ProjectGUID = s.ProjectGUID, WeeklyReportGUID = s.WeeklyReport, ViewForUserTypeID = 3, ShowAll = true, WellMilestoneTypeCategoryID = 0 })).GetProperty("allWellMilestoneProgress");
            Assert.True(executorView[0].GetProperty("notStarted").GetBoolean());

            // History is kept per user type: one non-forecast entry for type 4, none for type 3.
            var history = await GetJson(c, $"/api/WellMilestoneProgress/WellMilestionViewHistory/{spud}/4");
            Assert.Equal(1, history.GetProperty("rowCount").GetInt32());
            Assert.False(history.GetProperty("listProjectMilestons")[0].GetProperty("dateISForecast").GetBoolean());
            Assert.Equal(0, (await GetJson(c, $"/api/WellMilestoneProgress/WellMilestionViewHistory/{spud}/3")).GetProperty("rowCount").GetInt32());

            // The download is a POST with the same filter; data starts at row 4, with the well
            // name, the milestone name and the finish in columns 2, 3 and 8.
            var response = await c.PostAsJsonAsync("/api/WellMilestoneProgress/DownloadExcelFile", f);
            var sheet = await Excel(response);
            Assert.Equal(new[] { "A-" + s.Tag, "Spud " + s.Tag, Persian(done) }, new[] { sheet.Cells[4, 2].Text, sheet.Cells[4, 3].Text, sheet.Cells[4, 8].Text });
        }

        [Fact]
        public async Task WellMilestoneProgress_filters_by_category_and_hides_unstarted_milestones_due_after_the_date()
        {
            // Baselines are set first so that ShowAll false has due dates to filter on.
            var s = await NewSiteAsync(plans: true, report: true);
            var c = s.Client;
            var grid = (await GetJson(c, $"/api/WellMilestonePlan/GetAllWellMilestonePlanByProjectReplaneGUIDForPlannig/{s.DraftPlan}")).GetProperty("data");
            var late = DateTime.Today.AddDays(40);
            // Well A's milestones are due today and all others 40 days on; the choice is made from
            // the well name's "A-" prefix.
            await Ok(c.PostAsJsonAsync("/api/WellMilestonePlan", new { ProjectReplanGUID = s.DraftPlan, WellMilestonePlans = grid.EnumerateArray().Select(x => new { WellMilestoneGUID = x.GetProperty("wellMilestoneGUID").GetString(), Finish = (DateTime?)(x.GetProperty("wellName").GetString().StartsWith("A-") ? DateTime.Today : late) }).ToArray() }));
            // ApplyPlan for Well1 puts the draft's dates on the active replan.
            await Ok(c.GetAsync($"/api/WellMilestonePlan/ApplyPlan/{s.DraftPlan}/{s.Well1}"));

            var toDate = Persian(DateTime.Today.AddDays(7));
            // Only Well A's two milestones are due by a week from today; the others are hidden
            // since nothing has been reported for them.
            var rows = (await PostJson(c, "/api/WellMilestoneProgress/GetAllByProjectGUIDWeeklyReportGUID", new { UserGUID = Admin, ProjectGUID = s.ProjectGUID, WeeklyReportGUID = s.WeeklyReport, ViewForUserTypeID = 4, ShowAll = false, ToDate = toDate, WellMilestoneTypeCategoryID = 0 })).GetProperty("allWellMilestoneProgress");
            Assert.All(rows.EnumerateArray(), x => Assert.Equal(s.Well1, x.GetProperty("wellGUID").GetString()));
            Assert.Equal(2, rows.GetArrayLength());
            // Category 2 is the category given to MilestoneType2, so one "Completion" row per well
            // comes back.
            rows = (await PostJson(c, "/api/WellMilestoneProgress/GetAllByProjectGUIDWeeklyReportGUID", new { UserGUID = Admin, ProjectGUID = s.ProjectGUID, WeeklyReportGUID = s.WeeklyReport, ViewForUserTypeID = 4, ShowAll = true, WellMilestoneTypeCategoryID = 2 })).GetProperty("allWellMilestoneProgress");
            Assert.Equal(new[] { "Completion " + s.Tag, "Completion " + s.Tag }, rows.EnumerateArray().Select(x => x.GetProperty("wellMilestoneName").GetString()).ToArray());
        }

        // ---------- set-up through the API (sections B–E) ----------

        async Task<Site> NewSiteAsync(bool plans, bool report = false, bool schedule = true)
        {
            // Every lookup row is created fresh, with the tag in its name, so no test depends on
            // another's data.
            var (c, _) = await _factory.LoginAsync();
            // The first eight hex digits of a new GUID make the tag.
            var s = new Site { Client = c, Tag = Guid.NewGuid().ToString("N").Substring(0, 8) };
            // Id posts the body and reads the new row's integer ID from the response.
            int area = await Id(c, "/api/Area", new { Name = "Area " + s.Tag });
            int type = await Id(c, "/api/ProjectType", new { Name = "Type " + s.Tag });
            int period = await Id(c, "/api/ReportPeriodType", new { Name = "Week " + s.Tag, DayCount = 7, isPersian = true });
            int contract = await Id(c, "/api/ProjectContractType", new { Name = "EPC " + s.Tag });
            int preStart = await Id(c, "/api/PreStartMilestone", new { Name = "Pre " + s.Tag });
            int wellType = await Id(c, "/api/WellType", new { Name = "Producer " + s.Tag });
            // Rig needs its type and owner created first; those are inline Id calls.
            int rig = await Id(c, "/api/Rig", new { Name = "Rig " + s.Tag, RigTypeID = await Id(c, "/api/RigType", new { Name = "Land " + s.Tag }), RigOwnerID = await Id(c, "/api/RigOwner", new { Name = "Owner " + s.Tag }), HorsePower = "2000" });
            s.HoleID = await Id(c, "/api/Hole", new { HoleDiameter = "12 1/4 " + s.Tag });
            s.CasingID = await Id(c, "/api/Casing", new { CasingDiameter = "9 5/8 " + s.Tag });
            // Both statuses share category 1; StepStatus 1 and 100 and RowOrder 1 and 2 tell them
            // apart.
            s.StatusWorking = await Id(c, "/api/WellDrillingStauts", new { Name = "Drilling " + s.Tag, WellDrillingStatusCategoryID = 1, StepStatus = 1, RowOrder = 1 });
            s.StatusDone = await Id(c, "/api/WellDrillingStauts", new { Name = "Done " + s.Tag, WellDrillingStatusCategoryID = 1, StepStatus = 100, RowOrder = 2 });
            // Users of types 3 and 4 become the executor and the contractor, each with its own
            // signed-in client.
            s.Executor = await NewUserAsync(c, 3, s.Tag);
            s.Contractor = await NewUserAsync(c, 4, s.Tag);
            // The login name must match the "u" + type + tag pattern that NewUserAsync uses, with
            // the password "pw".
            s.Clients[s.Executor] = (await _factory.LoginAsync("u3" + s.Tag, "pw")).client;
            s.Clients[s.Contractor] = (await _factory.LoginAsync("u4" + s.Tag, "pw")).client;

            var subject = "Project " + s.Tag;
            // The project started 21 days ago, with 7-day report periods and EffectiveDayPeriod 4.
            await Id(c, "/api/Project", new { ProjectTypeID = type, AreaID = area, ProjectCode = "P" + s.Tag, ProjectSubject = subject, ProjectActualStart = DateTime.Today.AddDays(-21), ReportPeriodTypeID = period, PreStartMilestoneID = preStart, CurrencyID = 1, ReportStartDayPeriod = 1, EffectiveDayPeriod = 4, IssueUserTypeID = 3, ProjectContractTypeID = contract, ProjectPortfolioID = 1 });
            // The project's GUID is found in the combo by its unique subject, since the POST
            // returns only an ID.
            s.ProjectGUID = (await GetJson(c, "/api/Project/GetAllForCombo")).EnumerateArray().Single(x => x.GetProperty("name").GetString() == subject).GetProperty("guid").GetString();
            int wpType = await Id(c, "/api/WorkPackageType", new { Name = "Drilling " + s.Tag, IsWbs = false });
            await Id(c, "/api/WorkPackage", new { ProjectGUID = s.ProjectGUID, WorkPackageNo = "WP1-" + s.Tag, Name = "Drilling 1", WorkPackageTypeID = wpType });
            await Id(c, "/api/WorkPackage", new { ProjectGUID = s.ProjectGUID, WorkPackageNo = "WP2-" + s.Tag, Name = "Drilling 2", WorkPackageTypeID = wpType });
            // The work package GUIDs are found by their unique numbers in the project's list.
            var wps = (await GetJson(c, $"/api/WorkPackage/GetAllWorkPackageByProjectGUID/{s.ProjectGUID}/false")).GetProperty("allWorkPackage").EnumerateArray().ToList();
            s.WP1 = wps.Single(x => x.GetProperty("workPackageNo").GetString() == "WP1-" + s.Tag).GetProperty("guid").GetString();
            s.WP2 = wps.Single(x => x.GetProperty("workPackageNo").GetString() == "WP2-" + s.Tag).GetProperty("guid").GetString();

            // The well's integer ID from the POST is kept for drill plan bodies; its GUID comes
            // from the combo below.
            s.WellID1 = await Id(c, "/api/Well", new { WorkPackageGUID = s.WP1, RigID = rig, WellTypeID = wellType, Name = "A-" + s.Tag, WellLocation = "North" });
            s.WellID2 = await Id(c, "/api/Well", new { WorkPackageGUID = s.WP2, RigID = rig, WellTypeID = wellType, Name = "B-" + s.Tag, WellLocation = "South" });
            var wells = (await GetJson(c, $"/api/Well/GetAllWellByProjectGUIDForCombo/{s.ProjectGUID}")).EnumerateArray().ToList();
            s.Well1 = wells.Single(x => x.GetProperty("name").GetString() == "A-" + s.Tag).GetProperty("guid").GetString();
            s.Well2 = wells.Single(x => x.GetProperty("name").GetString() == "B-" + s.Tag).GetProperty("guid").GetString();
            // Sites without plans stop after the wells.
            if (!plans)
                return s;

            // The two types differ in group and category; the category drives the milestone
            // progress filter test.
            s.MilestoneType1 = await Id(c, "/api/WellMilestoneType", new { Name = "Spud " + s.Tag, RowOrder = 1, WellMilestoneTypeGroupID = 1, WellMilestoneTypeCategoryID = 1 });
            s.MilestoneType2 = await Id(c, "/api/WellMilestoneType", new { Name = "Completion " + s.Tag, RowOrder = 2, WellMilestoneTypeGroupID = 2, WellMilestoneTypeCategoryID = 2 });
            // Both wells get both types, so the site has four well milestones.
            await Ok(SyncMilestones(c, s.Well1, (s.MilestoneType1, true, false), (s.MilestoneType2, true, false)));
            await Ok(SyncMilestones(c, s.Well2, (s.MilestoneType1, true, false), (s.MilestoneType2, true, false)));

            // plan 1 (draft: baselines of the two work packages), made active; plan 2 stays a draft
            var start = DateTime.Today.AddDays(-21);
            var end = DateTime.Today.AddDays(60);
            // The replan's GUID comes back as a JSON string in the body.
            s.ActivePlan = await (await Ok(c.PostAsJsonAsync("/api/ProjectReplan", new { ProjectGUID = s.ProjectGUID, UserGUID = Admin, Name = "R1", StartDate = start, EndDate = end, isDraft = true, isActive = false }))).Content.ReadFromJsonAsync<string>();
            // WP1 and WP2 get baseline 0 with prices 60 and 40, spanning the replan's dates.
            await Ok(c.PostAsJsonAsync("/api/WorkPackageBaseline", new[] {
                new { WorkPackageGUID = s.WP1, WpBaselineNo = 0, WpPrice = 60m, WpBaselineStart = start, WpBaselineFinish = end },
                new { WorkPackageGUID = s.WP2, WpBaselineNo = 0, WpPrice = 40m, WpBaselineStart = start, WpBaselineFinish = end } }));
            // ChangeState turns R1 from draft to active; R2, created after it, stays the draft.
            await Ok(c.GetAsync($"/api/ProjectReplan/ChangeState/{s.ActivePlan}"));
            s.DraftPlan = await (await Ok(c.PostAsJsonAsync("/api/ProjectReplan", new { ProjectGUID = s.ProjectGUID, UserGUID = Admin, Name = "R2", StartDate = start, EndDate = end, isDraft = true, isActive = false }))).Content.ReadFromJsonAsync<string>();
            var project = await GetJson(c, $"/api/Project/{s.ProjectGUID}");
            // The project's integer ID appears only in the evidence file path.
            s.ProjectID = project.GetProperty("id").GetInt32();
            // One row per user type: (4, 1), (5, 2), (3, 3), (1, 4) are (UserTypeID, FlowLevel);
            // each window runs from day -7 to day 14, and only type 1 has FinalApproved.
            if (schedule)
                await Ok(c.PostAsJsonAsync("/api/ProjectUserTypeSchedule", new[] { (4, 1), (5, 2), (3, 3), (1, 4) }.Select(t => new { ProjectGUID = s.ProjectGUID, UserTypeID = t.Item1, StartDay = -7, StartTime = "00:00:00", EndDay = 14, EndTime = "23:59:00", FinalApproved = t.Item1 == 1, FlowLevel = t.Item2 }).ToArray()));
            if (!report)
                return s;

            // Uses the latest week number in the grid, then generates that week's report.
            s.WeekNo = (await GetJson(c, $"/api/WeeklyReport/GetAllByProjectGUIDForGrid/{s.ProjectGUID}")).GetProperty("collectionData").EnumerateArray().Max(x => x.GetProperty("weekNo").GetInt32());
            await Ok(c.GetAsync($"/api/WeeklyReport/GenerateNewReport/{s.ProjectGUID}/{Admin}/{s.WeekNo}"));
            // In the combo the report's "name" field is its week number, so it is matched as an
            // integer.
            s.WeeklyReport = (await GetJson(c, $"/api/WeeklyReport/GetAllByProjectGUIDForCombo/{s.ProjectGUID}")).EnumerateArray().Single(x => x.GetProperty("name").GetInt32() == s.WeekNo).GetProperty("guid").GetString();
            return s;
        }

        /// <summary>
        /// Plans the given depth for one well at the site's week number on the draft, then applies
        /// it to the active replan; needs a site built with plans and report.
        /// </summary>
        async Task PlanAndApply(Site s, int wellID, decimal depth)
        {
            await Ok(s.Client.PostAsJsonAsync("/api/WellDrillPlan", new { ProjectReplanGUID = s.DraftPlan, WellDrillPlans = new[] { new { WellID = wellID, ReportNO = s.WeekNo, DrilledDepth = depth } } }));
            // Any ID other than WellID1 is taken as Well2's.
            var well = wellID == s.WellID1 ? s.Well1 : s.Well2;
            await Ok(s.Client.GetAsync($"/api/WellDrillPlan/ApplyProgress/{well}/{s.DraftPlan}"));
        }

        /// <summary>
        /// Posts the full list of a well's milestone types; each tuple gives the type ID, whether
        /// it is selected and the UsedInPlan flag sent.
        /// </summary>
        static Task<HttpResponseMessage> SyncMilestones(HttpClient c, string well, params (int type, bool selected, bool usedInPlan)[] rows) =>
            c.PostAsJsonAsync("/api/WellMilestone", new { WellGUID = well, WellMilestones = rows.Select(r => new { WellMilestoneTypeID = r.type, isSelected = r.selected, UsedInPlan = r.usedInPlan }).ToArray() });

        /// <summary>
        /// Keys the grid rows by milestone type ID; ToDictionary throws if a type appears twice for
        /// the well.
        /// </summary>
        static System.Collections.Generic.Dictionary<int, JsonElement> MilestoneRows(JsonElement grid) =>
            grid.GetProperty("data").EnumerateArray().ToDictionary(x => x.GetProperty("wellMilestoneTypeID").GetInt32());

        /// <summary>
        /// Creates a hole of type 1 and returns its GUID, found by depth, so each well's holes need
        /// distinct depths.
        /// </summary>
        static async Task<string> AddHole(Site s, string well, decimal depth)
        {
            await Id(s.Client, "/api/WellHole", new { WellGUID = well, HoleID = s.HoleID, CasingID = s.CasingID, HoleTypeID = 1, HoleDepthEnd = depth });
            var holes = (await GetJson(s.Client, $"/api/WellHole/GetAllWellHoleByWellGUIDForGrid/{well}")).GetProperty("data");
            // First picks the first hole with that depth if two share it.
            return holes.EnumerateArray().First(x => x.GetProperty("holeDepthEnd").GetDecimal() == depth).GetProperty("guid").GetString();
        }

        /// <summary>
        /// Creates an active user with password "pw", grants software 1, and returns the GUID; the
        /// login name is "u" + type + tag.
        /// </summary>
        static async Task<string> NewUserAsync(HttpClient c, int userType, string tag)
        {
            var name = "u" + userType + tag;
            await Ok(c.PostAsJsonAsync("/api/User", new { UserID = name, Name = "User", Family = tag, Password = "pw", isActive = true, UserTypeID = userType, PasswordExpire = false }));
            // The name filter goes as a header, and the first row is taken; the unique tag makes
            // that the new user.
            var guid = (await GetJson(c, "/api/User", ("filter", name))).GetProperty("data")[0].GetProperty("guid").GetString();
            await Ok(c.PostAsJsonAsync("/api/UserSoftware", new { UserGUID = guid, SoftwareIDs = new[] { 1 } }));
            return guid;
        }

        /// <summary>
        /// Formats a date in the Persian calendar as four-digit year, then two-digit month and day,
        /// separated by slashes, as the API's date strings are compared with it.
        /// </summary>
        static string Persian(DateTime d)
        {
            var pc = new System.Globalization.PersianCalendar();
            return $"{pc.GetYear(d):0000}/{pc.GetMonth(d):00}/{pc.GetDayOfMonth(d):00}";
        }

        /// <summary>
        /// Expects the body to be a bare JSON number; GetInt32 throws otherwise.
        /// </summary>
        static async Task<int> Id(HttpClient c, string url, object body) =>
            (await (await Ok(c.PostAsJsonAsync(url, body))).Content.ReadFromJsonAsync<JsonElement>()).GetInt32();

        /// <summary>
        /// Awaits the call and fails the test on any non-success status, with the URI, status code
        /// and body in the message; returns the response so callers can read its content.
        /// </summary>
        static async Task<HttpResponseMessage> Ok(Task<HttpResponseMessage> call)
        {
            var response = await call;
            Assert.True(response.IsSuccessStatusCode, $"{response.RequestMessage.RequestUri}: {(int)response.StatusCode} {await response.Content.ReadAsStringAsync()}");
            return response;
        }

        /// <summary>
        /// Sends a GET whose extra name/value pairs become request headers, which is how the grids
        /// receive filter, pageSize and TakeIndex.
        /// </summary>
        static async Task<JsonElement> GetJson(HttpClient c, string url, params (string name, string value)[] headers)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            foreach (var h in headers)
                request.Headers.Add(h.name, h.value);
            return await (await Ok(c.SendAsync(request))).Content.ReadFromJsonAsync<JsonElement>();
        }

        static async Task<JsonElement> PostJson(HttpClient c, string url, object body) =>
            await (await Ok(c.PostAsJsonAsync(url, body))).Content.ReadFromJsonAsync<JsonElement>();

        /// <summary>
        /// Asserts a 200 response with the xlsx media type, then loads the bytes with
        /// OfficeOpenXml.
        /// </summary>
        static async Task<ExcelWorksheet> Excel(HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", response.Content.Headers.ContentType.MediaType);
            var package = new ExcelPackage(new MemoryStream(await response.Content.ReadAsByteArrayAsync()));
            // Every export is read from the worksheet named "WeeklyReport".
            return package.Workbook.Worksheets["WeeklyReport"];
        }
    }
}
