/*
 * Integration tests that drive the weekly-reporting API over HTTP from start to finish. Each test
 * first builds a fresh planned project through the admin client with NewPlanAsync, then creates
 * report weeks with ReportAsync, then exercises one area: listing and dates, exports, work package
 * rows, milestone rows, comment files, approvals, schedule windows, progress images or the
 * dashboard. A random eight-character tag goes into every created name and code, so tests that
 * share the factory don't find each other's data. Json and Refusal unwrap responses and fail the
 * test on an unexpected status. Uploaded files are checked directly on disk under the relative
 * Files folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace PMIS.Tests
{
    // Weekly reports and their parts, on a project planned through the API.
    [Collection("api")]
    public class WeeklyReportingTests
    {
        /// <summary>
        /// Shared by every test in the "api" collection; each client used here is logged in through
        /// it.
        /// </summary>
        private readonly PmisFactory _factory;
        public WeeklyReportingTests(PmisFactory factory) { _factory = factory; }

        /// <summary>
        /// Passed wherever a test acts as the administrator, both as a route segment and as the
        /// UserGUID in request bodies.
        /// </summary>
        const string AdminGuid = "11111111-1111-1111-1111-111111111111";
        /// <summary>
        /// Used where a test expects a lookup by GUID to find nothing.
        /// </summary>
        const string Unknown = "00000000-0000-0000-0000-000000000001";

        // A project started four weeks ago (weekly periods, week 5 begins today), two work packages and one WBS
        // package with baselines and weekly plan, two milestones with baselines, the plan activated; the contractor
        // and executor may enter data now, the MC only in days 45-50 of a period (closed). One user of each type.
        class Plan
        {
            /// <summary>
            /// One logged-in client per role. The GUID fields carry the user type number that
            /// NewUserAsync was given: 4 for the contractor, 3 for the executor and 5 for the MC.
            /// </summary>
            public HttpClient Admin, Contractor, Executor, MC;
            public string ProjectGuid, Code, Contractor4, Executor3, MC5;
            public int ProjectId;
            /// <summary>
            /// Wp[0] is WP1, priced 60, and Wp[1] is WP2, priced 40. Tests that check price
            /// weighting rely on this order.
            /// </summary>
            public string[] Wp = new string[2];
            public string Wbs;
            /// <summary>
            /// Milestones[0] is "Design freeze" and Milestones[1] is "Mechanical completion", the
            /// same order the rows in MilestoneRows use.
            /// </summary>
            public string[] Milestones = new string[2];
        }

        /// <summary>
        /// Reads the body as text before asserting, so a failed status shows the server's message
        /// in the test output. The creating endpoints used in setup answer with a bare JSON number
        /// or string, so callers take the root element directly.
        /// </summary>
        static async Task<JsonElement> Json(HttpResponseMessage r)
        {
            var text = await r.Content.ReadAsStringAsync();
            Assert.True(r.IsSuccessStatusCode, r.StatusCode + " " + text);
            return JsonDocument.Parse(text).RootElement;
        }

        /// <summary>
        /// Asserts status 400 and hands back the body, so callers can check for a fragment of the
        /// refusal message.
        /// </summary>
        static async Task<string> Refusal(HttpResponseMessage r)
        {
            Assert.Equal(HttpStatusCode.BadRequest, r.StatusCode);
            return await r.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Builds the project, the period type, the packages, the milestones and an active plan,
        /// then the role schedules and the three role users. Every call goes through the admin
        /// client, and each Json call stops the test at the first failing step.
        /// </summary>
        async Task<Plan> NewPlanAsync()
        {
            var p = new Plan();
            var (admin, _) = await _factory.LoginAsync();
            p.Admin = admin;
            // The first eight hex characters of a new GUID. It makes every name unique, and the
            // project is later found again by its subject name.
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            // With seven-day periods starting here, week n begins at start + 7(n-1). For week 5
            // that is today - 28 + 28 = today, so weeks 1 to 4 lie in the past and week 6 begins
            // in seven days.
            var start = DateTime.Today.AddDays(-28);

            // Each type POST returns the new id as a bare integer. The WBS type differs only in
            // IsWbs = true, which later puts its package in the wbs=true listings.
            int periodType = (await Json(await admin.PostAsJsonAsync("/api/ReportPeriodType", new { Name = "Weekly " + tag, DayCount = 7, isPersian = false }))).GetInt32();
            int wpType = (await Json(await admin.PostAsJsonAsync("/api/WorkPackageType", new { Name = "WP " + tag, IsWbs = false, WorkPackageTypeDisabled = false }))).GetInt32();
            int wbsType = (await Json(await admin.PostAsJsonAsync("/api/WorkPackageType", new { Name = "WBS " + tag, IsWbs = true, WorkPackageTypeDisabled = false }))).GetInt32();
            p.Code = "W" + tag;
            // ReportStartDayPeriod is set to the start's weekday, so the periods line up with the
            // start date. The project is put in portfolio 1, the portfolio the dashboard test
            // queries.
            p.ProjectId = (await Json(await admin.PostAsJsonAsync("/api/Project", new
            {
                ProjectCode = p.Code, ProjectSubject = "Weekly " + tag, ProjectActualStart = start, ReportPeriodTypeID = periodType,
                EffectiveDayPeriod = 6, ReportStartDayPeriod = (int)start.DayOfWeek, CurrencyID = 1, ProjectPortfolioID = 1, MinimumSPI = 0.8
            }))).GetInt32();
            // The project POST returns only an id, so the GUID is taken from the combo list by the
            // unique subject. First throws if the project is not listed.
            p.ProjectGuid = (await Json(await admin.GetAsync("/api/Project/GetAllForCombo"))).EnumerateArray()
                .First(x => x.GetProperty("name").GetString() == "Weekly " + tag).GetProperty("guid").GetString();

            // Two ordinary packages and one of the WBS type. Their numbers are the keys Package()
            // looks them up by after the plan is created.
            foreach (var (no, type) in new[] { ("WP1", wpType), ("WP2", wpType), ("WBS1", wbsType) })
                await Json(await admin.PostAsJsonAsync("/api/WorkPackage", new { ProjectGUID = p.ProjectGuid, WorkPackageNo = no, Name = no + " " + tag, WorkPackageTypeID = type }));

            // milestones (creating the category and sub-category needs operations 8 and 13)
            await Json(await admin.PostAsJsonAsync("/api/UserOperation", new { UserGUID = AdminGuid, SoftwareOperationIDs = new[] { 8, 13, 61, 62, 67, 68 }, Granted = true }));
            // Category, sub-category and type are created in that chain. The type's GUID comes
            // from the combo for the new sub-category, whose only type is this one, so index 0 is
            // it.
            int category = (await Json(await admin.PostAsJsonAsync("/api/MilestoneCategory", new { Name = "Cat " + tag, MilestoneDisabled = false }))).GetInt32();
            int sub = (await Json(await admin.PostAsJsonAsync("/api/MilestoneSubCategory", new { Name = "Sub " + tag, MilestoneCategoryID = category, MilestoneSubCategoryDisabled = false }))).GetInt32();
            await Json(await admin.PostAsJsonAsync("/api/MilestoneType", new { Name = "Type " + tag, MilestoneCategoryID = category, MilestoneSubCategoryID = sub, MilestoneTypeEnglishName = "Type", MilestoneTypeDisabled = false }));
            var milestoneType = (await Json(await admin.GetAsync("/api/MilestoneType/GetForCombo/" + sub)))[0].GetProperty("guid").GetString();
            // MilestoneOrder is sent as a string. Titles are used as the lookup keys when the
            // milestone baselines are listed.
            foreach (var (title, order) in new[] { ("Design freeze", "1"), ("Mechanical completion", "2") })
                await Json(await admin.PostAsJsonAsync("/api/ProjectMilestone", new { ProjectGUID = p.ProjectGuid, MilestoneTypeGUID = milestoneType, MilestoneTitle = title, MilestoneTitleP = title, MilestoneOrder = order }));

            // the plan: baselines, weekly plan, milestone baselines, then active
            var replan = (await Json(await admin.PostAsJsonAsync("/api/ProjectReplan", new
            {
                ProjectGUID = p.ProjectGuid, UserGUID = AdminGuid, Name = "Plan " + tag, StartDate = start, EndDate = DateTime.Today.AddDays(60), isDraft = true, isActive = false
            }))).GetString();
            // The plan's package baselines are listed once for non-WBS and once for WBS packages.
            // Rows whose number is "--" are skipped, and the rest are pooled so Package() can find
            // any of the three by number.
            var packages = new List<JsonElement>();
            foreach (var wbs in new[] { "false", "true" })
                packages.AddRange((await Json(await admin.GetAsync($"/api/WorkPackageBaseline/GetAllWorkPackageBaselineByProjectGUIDProjectReplaneGUIDForPlannig/{p.ProjectGuid}/{replan}/{wbs}")))
                    .GetProperty("data").EnumerateArray().Where(x => x.GetProperty("workPackageNo").GetString() != "--"));
            string Package(string no) => packages.First(x => x.GetProperty("workPackageNo").GetString() == no).GetProperty("workPackageGUID").GetString();
            p.Wp[0] = Package("WP1"); p.Wp[1] = Package("WP2"); p.Wbs = Package("WBS1");
            // Baseline 0 for both packages. Their 60/40 prices are the weights behind the 29
            // percent asserted later. WP2 starts a week after WP1, which matches the Start dates
            // that WpRows sends.
            await Json(await admin.PostAsJsonAsync("/api/WorkPackageBaseline", new[]
            {
                new { WorkPackageGUID = p.Wp[0], WpBaselineNo = 0, WpPrice = 60m, WpBaselineStart = start, WpBaselineFinish = DateTime.Today.AddDays(30) },
                new { WorkPackageGUID = p.Wp[1], WpBaselineNo = 0, WpPrice = 40m, WpBaselineStart = start.AddDays(7), WpBaselineFinish = DateTime.Today.AddDays(50) },
            }));
            // The WBS package gets its own baseline, priced 100 and ending 40 days from today.
            await Json(await admin.PostAsJsonAsync("/api/WorkPackageBaseline", new[] { new { WorkPackageGUID = p.Wbs, WpBaselineNo = 0, WpPrice = 100m, WpBaselineStart = start, WpBaselineFinish = DateTime.Today.AddDays(40) } }));
            // The listing is repeated now that baselines exist, to read each row's baseline id.
            // Each baseline gets 14 weekly plan values of min(100, 7i). Week 5 is 35 with a weekly
            // step of 7, and week 14 is 98, so the cap of 100 is never reached.
            foreach (var wbs in new[] { "false", "true" })
                foreach (var row in (await Json(await admin.GetAsync($"/api/WorkPackageBaseline/GetAllWorkPackageBaselineByProjectGUIDProjectReplaneGUIDForPlannig/{p.ProjectGuid}/{replan}/{wbs}")))
                    .GetProperty("data").EnumerateArray().Where(x => x.GetProperty("workPackageNo").GetString() != "--"))
                {
                    int baseline = row.GetProperty("id").GetInt32();
                    await Json(await admin.PostAsJsonAsync("/api/WorkPackageWeeklyPlanProgress",
                        Enumerable.Range(1, 14).Select(i => new { WorkPackageBaselineID = baseline, WeekNO = i, PlanPercentComplete = Math.Min(100, i * 7) })));
                }
            // Milestone baselines of the new plan, matched to the two milestones by title.
            var milestones = (await Json(await admin.GetAsync("/api/MilestoneBaseline/GetAllMilestoneBaselineByProjectReplaneGUIDForPlannig/" + replan))).GetProperty("data").EnumerateArray().ToList();
            p.Milestones[0] = milestones.First(x => x.GetProperty("projectMilestoneName").GetString() == "Design freeze").GetProperty("projectMilestoneGUID").GetString();
            p.Milestones[1] = milestones.First(x => x.GetProperty("projectMilestoneName").GetString() == "Mechanical completion").GetProperty("projectMilestoneGUID").GetString();
            // Design freeze is planned three days ago and Mechanical completion 45 days ahead.
            // These are the baseline finish dates that the milestone report rows compare against.
            await Json(await admin.PostAsJsonAsync("/api/MilestoneBaseline", new[]
            {
                new { ProjectMilestoneGUID = p.Milestones[0], BaselineNo = 0, BaselineFinish = (DateTime?)DateTime.Today.AddDays(-3) },
                new { ProjectMilestoneGUID = p.Milestones[1], BaselineNo = 0, BaselineFinish = (DateTime?)DateTime.Today.AddDays(45) },
            }));
            // Only the status is checked. Called on the draft plan, this is the step that makes it
            // the active plan.
            Assert.Equal(HttpStatusCode.OK, (await admin.GetAsync("/api/ProjectReplan/ChangeState/" + replan)).StatusCode);

            // Per-role windows, in days counted within a report period. The contractor (type 4)
            // has days 0-40, the MC (type 5) days 45-50, and the executor (type 3) days 0-40 with
            // FinalApproved. The windows tests rely on the MC's window not being open for week 5.
            await Json(await admin.PostAsJsonAsync("/api/ProjectUserTypeSchedule", new[]
            {
                new { ProjectGUID = p.ProjectGuid, UserTypeID = 4, StartDay = 0, StartTime = "00:00:00", EndDay = 40, EndTime = "23:00:00", FinalApproved = false, FlowLevel = 1 },
                new { ProjectGUID = p.ProjectGuid, UserTypeID = 5, StartDay = 45, StartTime = "00:00:00", EndDay = 50, EndTime = "23:00:00", FinalApproved = false, FlowLevel = 2 },
                new { ProjectGUID = p.ProjectGuid, UserTypeID = 3, StartDay = 0, StartTime = "00:00:00", EndDay = 40, EndTime = "23:00:00", FinalApproved = true, FlowLevel = 3 },
            }));

            (p.Contractor, p.Contractor4) = await NewUserAsync(admin, 4, tag, p.ProjectGuid, grant: true);
            (p.Executor, p.Executor3) = await NewUserAsync(admin, 3, tag, p.ProjectGuid, grant: true);
            (p.MC, p.MC5) = await NewUserAsync(admin, 5, tag, p.ProjectGuid, grant: true);
            // The users are created last, after the schedules exist, and each is linked to this
            // project.
            return p;
        }

        // A user of the type, with PMIS, the project and (when grant) the weekly operations 61/62/67/68; logged in.
        async Task<(HttpClient, string)> NewUserAsync(HttpClient admin, int type, string tag, string projectGuid, bool grant)
        {
            // The "x" marks a user without the weekly operations, so it never shares a login name
            // with the granted user of the same type and tag.
            var name = $"wr{type}{(grant ? "" : "x")}{tag}";
            await Json(await admin.PostAsJsonAsync("/api/User", new { UserID = name, Name = "T" + type, Family = tag, UserTypeID = type, Password = "pw", isActive = true }));
            // The user POST's response isn't used. Instead the user list is filtered through the
            // "filter" header on the unique login name, and the first row's GUID is taken.
            var list = new HttpRequestMessage(HttpMethod.Get, "/api/User");
            list.Headers.Add("filter", name);
            var guid = (await Json(await admin.SendAsync(list))).GetProperty("data")[0].GetProperty("guid").GetString();
            // Software 1 and this one project are assigned. For ChangeUserProjects only the status
            // is checked.
            await Json(await admin.PostAsJsonAsync("/api/UserSoftware", new { UserGUID = guid, SoftwareIDs = new[] { 1 } }));
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("/api/User/ChangeUserProjects", new { UserGUID = guid, SoftwareID = 1, ProjectGUIDs = new[] { projectGuid } })).StatusCode);
            if (grant)
                await Json(await admin.PostAsJsonAsync("/api/UserOperation", new { UserGUID = guid, SoftwareOperationIDs = new[] { 61, 62, 67, 68 }, Granted = true }));
            // Logs in with the password set above and returns the client together with the user's
            // GUID.
            var (client, _) = await _factory.LoginAsync(name, "pw");
            return (client, guid);
        }

        // The rows as the grid sends them back: ids 0 for new rows, the grid's ids to change saved ones.
        static object WpRows(Plan p, string user, int viewFor, string report, decimal first, decimal second, string comment = "", int[] ids = null) => new
        {
            IsWBS = false, ViewForUserTypeID = viewFor, UserGUID = user, WeeklyReportGUID = report, Comment = comment,
            WR_WorkPackages = new[]
            {
                new { ID = ids?[0] ?? 0, GUID = p.Wp[0], Start = (DateTime?)DateTime.Today.AddDays(-27), ActualPercentComplete = (decimal?)first, MinActualPercent = (decimal?)0 },
                new { ID = ids?[1] ?? 0, GUID = p.Wp[1], Start = (DateTime?)DateTime.Today.AddDays(-20), ActualPercentComplete = (decimal?)second, MinActualPercent = (decimal?)0 },
            }
        };

        /// <summary>
        /// The milestone body a role sends for one week. Design freeze gets a finish two days ago
        /// and may carry an evidence file name. Mechanical completion gets a finish 50 days ahead
        /// and no document. The comment embeds viewFor, so a contractor save reads back as
        /// "milestones 4".
        /// </summary>
        static object MilestoneRows(Plan p, string user, int viewFor, string report, string evidence = "") => new
        {
            ViewForUserTypeID = viewFor, UserGUID = user, WeeklyReportGUID = report, Comment = "milestones " + viewFor,
            WR_ProjectMilestones = new[]
            {
                new { MilestoneBaselineGuid = p.Milestones[0], Finish = (DateTime?)DateTime.Today.AddDays(-2), NewDocument = evidence, IsDone = false },
                new { MilestoneBaselineGuid = p.Milestones[1], Finish = (DateTime?)DateTime.Today.AddDays(50), NewDocument = "", IsDone = false },
            }
        };

        /// <summary>
        /// The body for the milestone list and Excel endpoints. It always queries as the
        /// administrator with ShowAll, and viewFor picks which role's version comes back.
        /// </summary>
        static object Filter(Plan p, string report, int viewFor) => new { ProjectGUID = p.ProjectGuid, WeeklyReportGUID = report, UserGUID = AdminGuid, ViewForUserTypeID = viewFor, ShowAll = true };

        /// <summary>
        /// One multipart part named "file" carrying the given file name. The bytes only have to
        /// exist, except for image uploads, which send a real bitmap.
        /// </summary>
        static MultipartFormDataContent FileForm(string name, byte[] content)
        {
            var form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(content), "file", name);
            return form;
        }

        /// <summary>
        /// Formats a date as year/month/day in the Persian calendar, zero-padded, which is the form
        /// the API uses for its Shamsi date fields and file names.
        /// </summary>
        static string Persian(DateTime d)
        {
            var pc = new System.Globalization.PersianCalendar();
            return $"{pc.GetYear(d):0000}/{pc.GetMonth(d):00}/{pc.GetDayOfMonth(d):00}";
        }

        /// <summary>
        /// Treats the export as a zip. It returns workbook.xml as raw text through the out
        /// parameter, for the sheet-name checks, and returns the HTML-decoded text of every
        /// &lt;t&gt; node in sharedStrings.xml, in file order. With no shared-strings entry the
        /// list is empty. Text held inline in cells isn't collected.
        /// </summary>
        static List<string> SheetStrings(byte[] xlsx, out string workbook)
        {
            using var zip = new ZipArchive(new MemoryStream(xlsx));
            workbook = new StreamReader(zip.GetEntry("xl/workbook.xml").Open()).ReadToEnd();
            var shared = zip.GetEntry("xl/sharedStrings.xml");
            var text = shared == null ? "" : new StreamReader(shared.Open()).ReadToEnd();
            return System.Text.RegularExpressions.Regex.Matches(text, "<t[^>]*>([^<]*)</t>").Select(m => System.Net.WebUtility.HtmlDecode(m.Groups[1].Value)).ToList();
        }

        /// <summary>
        /// Only weeks 5 and 3 get reports, so weeks 1, 2 and 4 are listed as missing. A second
        /// GenerateNewReport for week 5 is refused, and so is week 6, which hasn't begun; each
        /// refusal is matched on a fragment of its message.
        /// </summary>
        [Fact]
        public async Task WeeklyReport_lists_existing_and_missing_weeks_creates_a_week_once_and_gives_its_dates_time_and_components()
        {
            var p = await NewPlanAsync();
            var c = p.Admin;
            var week5 = await ReportAsync(p, 5);
            await ReportAsync(p, 3);
            Assert.Contains("قبلا", await Refusal(await c.GetAsync($"/api/WeeklyReport/GenerateNewReport/{p.ProjectGuid}/{AdminGuid}/5")));
            Assert.Contains("هنوز آغاز نشده", await Refusal(await c.GetAsync($"/api/WeeklyReport/GenerateNewReport/{p.ProjectGuid}/{AdminGuid}/6")));

            // Paging goes through headers. The five weeks are listed in descending order (5, 4, 3,
            // 2, 1), and pageSize 2 with TakeIndex 1 yields 4 and 3. totalCount counts reported
            // and missing weeks alike, and firstNotExistWeek is the lowest missing week.
            var page = new HttpRequestMessage(HttpMethod.Get, "/api/WeeklyReport/GetAllByProjectGUIDForGrid/" + p.ProjectGuid);
            page.Headers.Add("pageSize", "2"); page.Headers.Add("TakeIndex", "1");
            var grid = await Json(await c.SendAsync(page));
            Assert.Equal(5, grid.GetProperty("totalCount").GetInt32());
            Assert.Equal(1, grid.GetProperty("firstNotExistWeek").GetInt32());
            Assert.Equal(new[] { 4, 3 }, grid.GetProperty("collectionData").EnumerateArray().Select(x => x.GetProperty("weekNo").GetInt32()));
            Assert.Equal(new[] { false, true }, grid.GetProperty("collectionData").EnumerateArray().Select(x => x.GetProperty("reportExist").GetBoolean()));
            // The "filter" header "5" narrows the grid to week 5. The report number is the project
            // code, then "-WR-", then the week padded to three digits.
            var filtered = new HttpRequestMessage(HttpMethod.Get, "/api/WeeklyReport/GetAllByProjectGUIDForGrid/" + p.ProjectGuid);
            filtered.Headers.Add("filter", "5");
            var only5 = (await Json(await c.SendAsync(filtered))).GetProperty("collectionData")[0];
            Assert.Equal($"{p.Code}-WR-005", only5.GetProperty("weeklyReportNo").GetString());
            Assert.Equal(week5, only5.GetProperty("guid").GetString());

            // The combo holds only weeks that have a report, 5 before 3, with the week number as
            // the name.
            var combo = await Json(await c.GetAsync("/api/WeeklyReport/GetAllByProjectGUIDForCombo/" + p.ProjectGuid));
            Assert.Equal(new[] { 5, 3 }, combo.EnumerateArray().Select(x => x.GetProperty("name").GetInt32()));

            // For week 5, which begins today, the previous effective date is yesterday and its own
            // effective date is today + 6, the seventh day of the period. The start-date endpoint
            // returns that previous date and answers 400 for an empty GUID.
            var dates = await Json(await c.GetAsync("/api/WeeklyReport/GetWeeklyReportStartAndENDDateByWeeklyReportGUID/" + week5));
            Assert.Equal(DateTime.Today.AddDays(-1), dates.GetProperty("preEffectiveReportDate").GetDateTime());
            Assert.Equal(DateTime.Today.AddDays(6), dates.GetProperty("effectiveReportDate").GetDateTime());
            Assert.Equal(DateTime.Today.AddDays(-1), (await Json(await c.GetAsync("/api/WeeklyReport/GetWeeklyReportStartDateByWeeklyReportGUID/" + week5))).GetDateTime());
            Assert.Equal(HttpStatusCode.BadRequest, (await c.GetAsync("/api/WeeklyReport/GetWeeklyReportStartDateByWeeklyReportGUID/" + Guid.Empty)).StatusCode);

            // time left: the admin always has a day, the contractor's window is open (days 0-40), the MC's not yet (days 45-50)
            Assert.Equal(1, (await Json(await c.GetAsync($"/api/WeeklyReport/GetTimeToEnd/{week5}/{AdminGuid}"))).GetProperty("dayToEnd").GetInt32());
            // The contractor's window opens on day 0, so dayToStart is 0. dayToEnd is allowed to
            // be 40 or 41, and the MC's dayToStart 44 or 45, so the asserts hold at whatever hour
            // the test runs.
            var contractor = await Json(await p.Contractor.GetAsync($"/api/WeeklyReport/GetTimeToEnd/{week5}/{p.Contractor4}"));
            Assert.Equal(0, contractor.GetProperty("dayToStart").GetInt32());
            Assert.InRange(contractor.GetProperty("dayToEnd").GetInt32(), 40, 41);
            Assert.InRange((await Json(await p.MC.GetAsync($"/api/WeeklyReport/GetTimeToEnd/{week5}/{p.MC5}"))).GetProperty("dayToStart").GetInt32(), 44, 45);

            // A new week has 21 components and none is completed. An unknown report gives a
            // successful JSON null rather than an error.
            var components = await Json(await c.GetAsync("/api/WeeklyReport/CheckComponentCompleted/" + week5));
            Assert.Equal(21, components.GetArrayLength());
            Assert.All(components.EnumerateArray(), x => Assert.False(x.GetProperty("completed").GetBoolean()));
            Assert.Equal(JsonValueKind.Null, (await Json(await c.GetAsync("/api/WeeklyReport/CheckComponentCompleted/" + Unknown))).ValueKind);
        }

        [Fact]
        public async Task ExportWeeklyReport_returns_the_template_sheet_after_a_hidden_raw_data_sheet_of_the_weeks_rows()
        {
            // The contractor saves rows first so the hidden raw data sheet has week rows to show.
            // The regex requires the hidden state inside the same tag as the "Raw Data" name. The
            // strings checked include a header, a package number and the role name.
            var p = await NewPlanAsync();
            var week5 = await ReportAsync(p, 5);
            await Json(await p.Contractor.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, p.Contractor4, 4, week5, 35, 20, "note")));
            var response = await p.Admin.GetAsync("/api/WeeklyReport/ExportWeeklyReport/" + week5);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var strings = SheetStrings(await response.Content.ReadAsByteArrayAsync(), out var workbook);
            Assert.Matches("name=\"Raw Data\"[^>]*state=\"hidden\"", workbook);
            Assert.Contains("name=\"WorkPackages\"", workbook);
            Assert.Contains("شماره بسته کاری", strings);
            Assert.Contains("WP2", strings);
            Assert.Contains("Contractor", strings);
        }

        [Fact]
        public async Task WR_WorkPackage_saves_a_roles_rows_then_lists_them_per_version_with_percents_and_Excel_and_needs_the_operations()
        {
            var p = await NewPlanAsync();
            var week5 = await ReportAsync(p, 5);
            // The contractor's version (viewFor 4) of both packages is saved: 35 for WP1 and 20
            // for WP2.
            await Json(await p.Contractor.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, p.Contractor4, 4, week5, 35, 20, "contractor note")));

            // The route takes project, report, user, isWBS and viewFor. WP1's plan value 35 is
            // week 5's cumulative value, 5 × 7, and 7 is the weekly step set in NewPlanAsync.
            var grid = await Json(await p.Contractor.GetAsync($"/api/WR_WorkPackage/GetAllByProjectGUIDWeeklyReportGUID/{p.ProjectGuid}/{week5}/{p.Contractor4}/false/4"));
            Assert.False(grid.GetProperty("weekIsClose").GetBoolean());
            Assert.Equal("contractor note", grid.GetProperty("comment").GetString());
            var rows = grid.GetProperty("resultObj").EnumerateArray().ToList();
            Assert.Equal(new[] { "WP1", "WP2" }, rows.Select(x => x.GetProperty("wpno").GetString()));
            Assert.Equal(new[] { 35m, 20m }, rows.Select(x => x.GetProperty("actualPercentComplete").GetDecimal()));
            Assert.Equal(35m, rows[0].GetProperty("planPercentComplete").GetDecimal());
            Assert.Equal(7m, rows[0].GetProperty("weeklyPlanPercent").GetDecimal());
            // WBS1 is listed with a null actual, since the contractor saved rows only for the
            // ordinary packages.
            var wbs = await Json(await p.Contractor.GetAsync($"/api/WR_WorkPackage/GetAllByProjectGUIDWeeklyReportGUID/{p.ProjectGuid}/{week5}/{p.Contractor4}/true/4"));
            Assert.Equal("WBS1", wbs.GetProperty("resultObj")[0].GetProperty("wpno").GetString());
            Assert.Equal(JsonValueKind.Null, wbs.GetProperty("resultObj")[0].GetProperty("actualPercentComplete").ValueKind);

            // The all-versions row carries the contractor's 35, and the column suffixed 1 stays
            // null because no other role has saved. The next assert's weighted figure works out as
            // 0.6 × 35 + 0.4 × 20 = 21 + 8 = 29.
            var all = (await Json(await p.Admin.GetAsync($"/api/WR_WorkPackage/GetAllByProjectGUIDWeeklyReportGUIDAllVersion/{p.ProjectGuid}/{week5}/{AdminGuid}/false"))).GetProperty("resultObj")[0];
            Assert.Equal(35m, all.GetProperty("actualPercentComplete").GetDecimal());
            Assert.Equal(JsonValueKind.Null, all.GetProperty("actualPercentComplete1").ValueKind);
            // the time-behind recalculation weights the packages by price: 60% x 35 + 40% x 20
            Assert.Equal(29m, (await Json(await p.Admin.GetAsync($"/api/WR_WorkPackage/GetCurrentWeekPercents/{p.ProjectGuid}/{week5}/{AdminGuid}/false/4"))).GetProperty("resultObj").GetProperty("actual").GetDecimal());

            // The Excel download has a WeeklyReport sheet, the report number and the saved value
            // 35 as a shared string.
            var excel = await p.Admin.GetAsync($"/api/WR_WorkPackage/DownloadExcelFile/{p.ProjectGuid}/{week5}/{AdminGuid}/false/4");
            var strings = SheetStrings(await excel.Content.ReadAsByteArrayAsync(), out var workbook);
            Assert.Contains("name=\"WeeklyReport\"", workbook);
            Assert.Contains(strings, x => x.Contains($"{p.Code}-WR-005"));
            Assert.Contains("35", strings);

            // without operations 61/62 a user can neither read nor save the rows
            var (bare, bareGuid) = await NewUserAsync(p.Admin, 4, Guid.NewGuid().ToString("N").Substring(0, 8), p.ProjectGuid, grant: false);
            // The user made without operations 61/62 is refused the read with a message fragment.
            // The save is only checked for status 400.
            Assert.Contains("مجاز", await Refusal(await bare.GetAsync($"/api/WR_WorkPackage/GetAllByProjectGUIDWeeklyReportGUID/{p.ProjectGuid}/{week5}/{bareGuid}/false/4")));
            await Refusal(await bare.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, bareGuid, 4, week5, 50, 50)));
        }

        [Fact]
        public async Task WR_ProjectMilestone_saves_finish_dates_with_uploaded_evidence_lists_them_exports_and_shows_history()
        {
            var p = await NewPlanAsync();
            var week5 = await ReportAsync(p, 5);
            // The upload returns the stored name as a JSON string, asserted to begin with "5_0_".
            // The file is written under Files/Evidence/{projectId}, resolved from the test's
            // working directory.
            var evidence = (await Json(await p.Contractor.PostAsync($"/api/WR_ProjectMilestone/UploadDocs/{week5}/{p.Contractor4}", FileForm("proof.pdf", new byte[] { 1, 2, 3 })))).GetString();
            Assert.StartsWith("5_0_", evidence);
            // The evidence name goes on the Design freeze row, which is what savedDownloadURL
            // later points to.
            await Json(await p.Contractor.PostAsJsonAsync("/api/WR_ProjectMilestone", MilestoneRows(p, p.Contractor4, 4, week5, evidence)));
            Assert.True(File.Exists(Path.Combine("Files/Evidence", p.ProjectId.ToString(), evidence)));
            // a save that fails half way (a milestone not in the plan) leaves the saved rows as they were
            var failed = await p.Contractor.PostAsJsonAsync("/api/WR_ProjectMilestone", new { ViewForUserTypeID = 4, UserGUID = p.Contractor4, WeeklyReportGUID = week5, WR_ProjectMilestones = new[] { new { MilestoneBaselineGuid = Unknown, Finish = (DateTime?)DateTime.Today, IsDone = false } } });
            // Only a non-OK status is checked here. The list below still shows the two rows from
            // the earlier save.
            Assert.NotEqual(HttpStatusCode.OK, failed.StatusCode);

            // Design freeze's finish two days ago shows as its actual finish in Persian form.
            // Mechanical completion's finish 50 days ahead leaves actualFinish null, and its date
            // appears in shamsiFinish instead.
            var list = await Json(await p.Admin.PostAsJsonAsync("/api/WR_ProjectMilestone/GetAllByProjectGUIDWeeklyReportGUID", Filter(p, week5, 4)));
            Assert.Equal("milestones 4", list.GetProperty("comment").GetString());
            var rows = list.GetProperty("selectedData").EnumerateArray().ToList();
            Assert.Equal(new[] { "Design freeze", "Mechanical completion" }, rows.Select(x => x.GetProperty("milestoneTitle").GetString()));
            Assert.Equal(Persian(DateTime.Today.AddDays(-2)), rows[0].GetProperty("actualFinish").GetString());
            Assert.Equal($"/Files/Evidence/{p.ProjectId}/{evidence}", rows[0].GetProperty("savedDownloadURL").GetString());
            Assert.Equal(JsonValueKind.Null, rows[1].GetProperty("actualFinish").ValueKind);
            Assert.Equal(Persian(DateTime.Today.AddDays(50)), rows[1].GetProperty("shamsiFinish").GetString());
            // the executor's view has nothing yet
            Assert.All((await Json(await p.Admin.PostAsJsonAsync("/api/WR_ProjectMilestone/GetAllByProjectGUIDWeeklyReportGUID", Filter(p, week5, 3))))
                .GetProperty("selectedData").EnumerateArray(), x => Assert.True(x.GetProperty("notStarted").GetBoolean()));

            // The milestone Excel takes the same filter body as the list and holds the milestone
            // titles as shared strings.
            var excel = await p.Admin.PostAsJsonAsync("/api/WR_ProjectMilestone/DownloadExcelFile", Filter(p, week5, 4));
            Assert.Contains("Mechanical completion", SheetStrings(await excel.Content.ReadAsByteArrayAsync(), out _));

            // Design freeze has one history entry, from report 5 and not a forecast. An unknown
            // milestone returns success with a null list.
            var history = await Json(await p.Admin.GetAsync($"/api/WR_ProjectMilestone/ProjectMilestionViewHistory/{p.Milestones[0]}/4"));
            Assert.Equal(1, history.GetProperty("count").GetInt32());
            Assert.Equal(5, history.GetProperty("list")[0].GetProperty("reportNO").GetInt32());
            Assert.False(history.GetProperty("list")[0].GetProperty("dateISForecast").GetBoolean());
            Assert.Equal(JsonValueKind.Null, (await Json(await p.Admin.GetAsync($"/api/WR_ProjectMilestone/ProjectMilestionViewHistory/{Unknown}/4"))).GetProperty("list").ValueKind);
        }

        [Fact]
        public async Task WR_Comment_files_are_stored_per_project_and_week_linked_in_the_comments_and_removed()
        {
            var p = await NewPlanAsync();
            var week5 = await ReportAsync(p, 5);
            // The returned URL ends in a name built from the project code, week 5's effective date
            // (today + 6) in Persian form with dashes, and the uploader's role. The uploaded file
            // name plays no part. Files go under Files/Weekly/{projectId}/{week}.
            var url = (await Json(await p.Contractor.PostAsync($"/api/WR_Comment/UploadFile/{week5}/{p.Contractor4}", FileForm("signed.pdf", new byte[] { 1 })))).GetString();
            var name = $"{p.Code}_{Persian(DateTime.Today.AddDays(6)).Replace("/", "-")}_Contractor.pdf";
            Assert.EndsWith($"/{p.ProjectId}/5/{name}", url);
            var folder = Path.Combine("Files/Weekly", p.ProjectId.ToString(), "5");
            Assert.True(File.Exists(Path.Combine(folder, name)));
            // The contractor's second upload reuses the role-based name and overwrites the file,
            // so it holds {2}. The MC's upload gets its own _MC name.
            await Json(await p.Contractor.PostAsync($"/api/WR_Comment/UploadFile/{week5}/{p.Contractor4}", FileForm("again.pdf", new byte[] { 2 })));
            await Json(await p.MC.PostAsync($"/api/WR_Comment/UploadFile/{week5}/{p.MC5}", FileForm("mc.pdf", new byte[] { 3 })));
            Assert.Equal(new byte[] { 2 }, File.ReadAllBytes(Path.Combine(folder, name)));

            // Each role has its own link field, and a role with no upload gets an empty string.
            var comments = await Json(await p.Admin.GetAsync("/api/WR_Comment/GetAllComments/" + week5));
            Assert.Equal($"/Files/Weekly/{p.ProjectId}/5/{name}", comments.GetProperty("contractorDownloadLink").GetString());
            Assert.EndsWith("_MC.pdf", comments.GetProperty("mcDownloadLink").GetString());
            Assert.Equal("", comments.GetProperty("executorDownloadLink").GetString());

            // the file removed is the caller's own, whichever user the route names
            Assert.Equal(HttpStatusCode.OK, (await p.Contractor.GetAsync($"/api/WR_Comment/RemoveFile/{week5}/{p.MC5}")).StatusCode);
            // The MC's link survives, while the contractor's file is deleted from disk and its
            // link is emptied.
            Assert.EndsWith("_MC.pdf", (await Json(await p.Admin.GetAsync("/api/WR_Comment/GetAllComments/" + week5))).GetProperty("mcDownloadLink").GetString());
            Assert.False(File.Exists(Path.Combine(folder, name)));
            Assert.Equal("", (await Json(await p.Admin.GetAsync("/api/WR_Comment/GetAllComments/" + week5))).GetProperty("contractorDownloadLink").GetString());
        }

        [Fact]
        public async Task WR_Comment_approvals_need_the_roles_file_lock_the_role_and_the_rejects_reopen_by_role()
        {
            var p = await NewPlanAsync();
            var week5 = await ReportAsync(p, 5);
            // Rows and milestones are saved before any approval, so the locks checked below have
            // something to block.
            await Json(await p.Contractor.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, p.Contractor4, 4, week5, 35, 20)));
            await Json(await p.Contractor.PostAsJsonAsync("/api/WR_ProjectMilestone", MilestoneRows(p, p.Contractor4, 4, week5)));
            var confirm = new { WeeklyReportGUID = week5, UserGUID = p.Contractor4, ContractorComment = "ok" };
            // Approval needs the role's uploaded file. Naming the admin's GUID in the body doesn't
            // get the contractor past the check.
            Assert.Contains("مستندات", await Refusal(await p.Contractor.PostAsJsonAsync("/api/WR_Comment/SaveConfirm", confirm)));
            Assert.Contains("مستندات", await Refusal(await p.Contractor.PostAsJsonAsync("/api/WR_Comment/SaveConfirm", new { WeeklyReportGUID = week5, UserGUID = AdminGuid, ContractorComment = "ok" })));
            await Json(await p.Contractor.PostAsync($"/api/WR_Comment/UploadFile/{week5}/{p.Contractor4}", FileForm("signed.pdf", new byte[] { 1 })));
            // After the upload the same body is accepted, and the contractor's comment is stored.
            Assert.Equal(HttpStatusCode.OK, (await p.Contractor.PostAsJsonAsync("/api/WR_Comment/SaveConfirm", confirm)).StatusCode);
            Assert.Equal("ok", (await Json(await p.Admin.GetAsync("/api/WR_Comment/GetAllComments/" + week5))).GetProperty("contractorComment").GetString());

            // approved: the contractor can no longer approve or save, the executor still can
            Assert.Contains("تایید شده", await Refusal(await p.Contractor.PostAsJsonAsync("/api/WR_Comment/SaveConfirm", confirm)));
            // The approval lock also covers the contractor's work package and milestone saves,
            // each refused with the same fragment.
            Assert.Contains("تایید شده", await Refusal(await p.Contractor.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, p.Contractor4, 4, week5, 40, 20))));
            Assert.Contains("تایید شده", await Refusal(await p.Contractor.PostAsJsonAsync("/api/WR_ProjectMilestone", MilestoneRows(p, p.Contractor4, 4, week5))));

            // only the executor or the MC rejects the contractor's approval, only the executor the MC's, only the admin the executor's
            Assert.Contains("مجوز", await Refusal(await p.Contractor.GetAsync($"/api/WR_Comment/ContractorReject/{week5}/{p.Contractor4}")));
            Assert.Contains("مجوز", await Refusal(await p.MC.GetAsync($"/api/WR_Comment/MCReject/{week5}/{p.MC5}")));
            Assert.Contains("مجوز", await Refusal(await p.Contractor.GetAsync($"/api/WR_Comment/ContractorReject/{week5}/{p.MC5}")));
            Assert.Equal(HttpStatusCode.OK, (await p.MC.GetAsync($"/api/WR_Comment/ContractorReject/{week5}/{p.MC5}")).StatusCode);
            // After the reject the contractor saves again. The saved rows' ids are sent back so
            // the existing rows are changed, WP1 becoming 40, instead of new ones being added.
            var ids = (await Json(await p.Contractor.GetAsync($"/api/WR_WorkPackage/GetAllByProjectGUIDWeeklyReportGUID/{p.ProjectGuid}/{week5}/{p.Contractor4}/false/4")))
                .GetProperty("resultObj").EnumerateArray().Select(x => x.GetProperty("id").GetInt32()).ToArray();
            await Json(await p.Contractor.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, p.Contractor4, 4, week5, 40, 20, ids: ids)));

            // the executor's approval copies the contractor's rows into the executor's version and closes the week
            await Json(await p.Executor.PostAsync($"/api/WR_Comment/UploadFile/{week5}/{p.Executor3}", FileForm("e.pdf", new byte[] { 1 })));
            // The executor's version, which had no rows, shows the contractor's current 40 and is
            // closed. Its milestone rows are no longer marked not started.
            Assert.Equal(HttpStatusCode.OK, (await p.Executor.PostAsJsonAsync("/api/WR_Comment/SaveConfirm", new { WeeklyReportGUID = week5, UserGUID = p.Executor3, ExecutorComment = "exec" })).StatusCode);
            var executorView = await Json(await p.Executor.GetAsync($"/api/WR_WorkPackage/GetAllByProjectGUIDWeeklyReportGUID/{p.ProjectGuid}/{week5}/{p.Executor3}/false/3"));
            Assert.True(executorView.GetProperty("weekIsClose").GetBoolean());
            Assert.Equal(40m, executorView.GetProperty("resultObj")[0].GetProperty("actualPercentComplete").GetDecimal());
            Assert.All((await Json(await p.Admin.PostAsJsonAsync("/api/WR_ProjectMilestone/GetAllByProjectGUIDWeeklyReportGUID", Filter(p, week5, 3))))
                .GetProperty("selectedData").EnumerateArray(), x => Assert.False(x.GetProperty("notStarted").GetBoolean()));
            // Once approved, the executor can't save and can't reject its own approval, even when
            // naming the admin. The admin's ExecutorReject succeeds, after which the executor's
            // save of 50 goes through.
            Assert.Contains("تایید شده", await Refusal(await p.Executor.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, p.Executor3, 3, week5, 50, 20))));
            Assert.Contains("مجوز", await Refusal(await p.Executor.GetAsync($"/api/WR_Comment/ExecutorReject/{week5}/{p.Executor3}")));
            Assert.Contains("مجوز", await Refusal(await p.Executor.GetAsync($"/api/WR_Comment/ExecutorReject/{week5}/{AdminGuid}")));
            Assert.Equal(HttpStatusCode.OK, (await p.Admin.GetAsync($"/api/WR_Comment/ExecutorReject/{week5}/{AdminGuid}")).StatusCode);
            await Json(await p.Executor.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, p.Executor3, 3, week5, 50, 20)));

            // the admin approves without a file (copying the week before); the week is then closed to the other roles
            await ReportAsync(p, 3);
            // Week 3 is generated first so that week 4's previous week has a report. The admin
            // approves without uploading, and the executor comment is set to a fixed text.
            var week4 = await ReportAsync(p, 4);
            Assert.Equal(HttpStatusCode.OK, (await p.Admin.PostAsJsonAsync("/api/WR_Comment/SaveConfirm", new { WeeklyReportGUID = week4, UserGUID = AdminGuid })).StatusCode);
            Assert.Equal("تایید شده توسط مدیر سیستم", (await Json(await p.Admin.GetAsync("/api/WR_Comment/GetAllComments/" + week4))).GetProperty("executorComment").GetString());
            Assert.True((await Json(await p.Contractor.GetAsync($"/api/WR_WorkPackage/GetAllByProjectGUIDWeeklyReportGUID/{p.ProjectGuid}/{week4}/{p.Contractor4}/false/4"))).GetProperty("weekIsClose").GetBoolean());
            // but only the manager's and the executor's approvals together stop every role from saving
            await Json(await p.Contractor.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, p.Contractor4, 4, week4, 30, 10)));
            // The contractor's save above went through although the week shows closed. Only after
            // the executor's approval as well is the contractor refused.
            await Json(await p.Executor.PostAsync($"/api/WR_Comment/UploadFile/{week4}/{p.Executor3}", FileForm("e.pdf", new byte[] { 1 })));
            Assert.Equal(HttpStatusCode.OK, (await p.Executor.PostAsJsonAsync("/api/WR_Comment/SaveConfirm", new { WeeklyReportGUID = week4, UserGUID = p.Executor3, ExecutorComment = "exec" })).StatusCode);
            Assert.Contains("تایید شده", await Refusal(await p.Contractor.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, p.Contractor4, 4, week4, 30, 10))));
        }

        // The executor who entered no rows gets the contractor's WBS rows and package rows copied into its version.
        [Fact]
        public async Task WR_Comment_executor_approval_copies_the_contractors_WBS_and_package_rows()
        {
            // The executor saves no rows of its own, so everything in its version after approval
            // comes from the contractor.
            var p = await NewPlanAsync();
            var week5 = await ReportAsync(p, 5);
            await Json(await p.Contractor.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, p.Contractor4, 4, week5, 35, 20)));
            // Built inline because WpRows always sends the two ordinary packages. This body
            // carries the single WBS row with 45.
            await Json(await p.Contractor.PostAsJsonAsync("/api/WR_WorkPackage", new
            {
                IsWBS = true, ViewForUserTypeID = 4, UserGUID = p.Contractor4, WeeklyReportGUID = week5, Comment = "",
                WR_WorkPackages = new[] { new { ID = 0, GUID = p.Wbs, Start = (DateTime?)DateTime.Today.AddDays(-27), ActualPercentComplete = (decimal?)45, MinActualPercent = (decimal?)0 } }
            }));
            // The executor uploads its file and approves, the order SaveConfirm needs.
            await Json(await p.Executor.PostAsync($"/api/WR_Comment/UploadFile/{week5}/{p.Executor3}", FileForm("e.pdf", new byte[] { 1 })));
            Assert.Equal(HttpStatusCode.OK, (await p.Executor.PostAsJsonAsync("/api/WR_Comment/SaveConfirm", new { WeeklyReportGUID = week5, UserGUID = p.Executor3, ExecutorComment = "exec" })).StatusCode);
            // Both listings of the executor's version (viewFor 3) are closed and hold the
            // contractor's values: 45 for WBS1 and 35 for WP1.
            foreach (var (wbs, actual) in new[] { ("true", 45m), ("false", 35m) })
            {
                var view = await Json(await p.Executor.GetAsync($"/api/WR_WorkPackage/GetAllByProjectGUIDWeeklyReportGUID/{p.ProjectGuid}/{week5}/{p.Executor3}/{wbs}/3"));
                Assert.True(view.GetProperty("weekIsClose").GetBoolean());
                Assert.Equal(actual, view.GetProperty("resultObj")[0].GetProperty("actualPercentComplete").GetDecimal());
            }
        }

        // The administrator's approval copies the week before; when that week has no report there is nothing to copy.
        [Fact]
        public async Task WR_Comment_admin_approval_goes_through_when_the_week_before_has_no_report()
        {
            // Weeks 3 and 5 exist but week 4 doesn't, so week 5's previous week has no report. The
            // admin's approval still succeeds and closes the week for the contractor.
            var p = await NewPlanAsync();
            var week5 = await ReportAsync(p, 5);
            await ReportAsync(p, 3);
            Assert.Equal(HttpStatusCode.OK, (await p.Admin.PostAsJsonAsync("/api/WR_Comment/SaveConfirm", new { WeeklyReportGUID = week5, UserGUID = AdminGuid })).StatusCode);
            Assert.True((await Json(await p.Contractor.GetAsync($"/api/WR_WorkPackage/GetAllByProjectGUIDWeeklyReportGUID/{p.ProjectGuid}/{week5}/{p.Contractor4}/false/4"))).GetProperty("weekIsClose").GetBoolean());
        }

        [Fact]
        public async Task UserCanWorkOnReport_lets_a_role_work_only_inside_its_schedule_window_and_never_stops_the_admin()
        {
            var p = await NewPlanAsync();
            // Week 1, which began 28 days ago, is created for the past-window check at the end.
            var week1 = await ReportAsync(p, 1);
            var week5 = await ReportAsync(p, 5);
            // the MC's window (days 45-50 of the period) has not begun
            Assert.Contains("زمانبندی", await Refusal(await p.MC.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, p.MC5, 5, week5, 10, 10))));
            Assert.Contains("زمانبندی", await Refusal(await p.MC.PostAsJsonAsync("/api/WR_ProjectMilestone", MilestoneRows(p, p.MC5, 5, week5))));
            // The file upload itself isn't refused; only SaveConfirm checks the window.
            await Json(await p.MC.PostAsync($"/api/WR_Comment/UploadFile/{week5}/{p.MC5}", FileForm("mc.pdf", new byte[] { 1 })));
            Assert.Contains("زمانبندی", await Refusal(await p.MC.PostAsJsonAsync("/api/WR_Comment/SaveConfirm", new { WeeklyReportGUID = week5, UserGUID = p.MC5, MCComment = "mc" })));
            // The admin can save into the MC's version (viewFor 5) outside any window, and the
            // value 15 reads back.
            await Json(await p.Admin.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, AdminGuid, 5, week5, 15, 15)));
            Assert.Equal(15m, (await Json(await p.Admin.GetAsync($"/api/WR_WorkPackage/GetAllByProjectGUIDWeeklyReportGUID/{p.ProjectGuid}/{week5}/{AdminGuid}/false/5")))
                .GetProperty("resultObj")[0].GetProperty("actualPercentComplete").GetDecimal());

            // MC window now open (days 0-40); the contractor's shrunk to days 0-7: past for week 1, open for week 5
            await Json(await p.Admin.PostAsJsonAsync("/api/ProjectUserTypeSchedule", new[]
            {
                new { ProjectGUID = p.ProjectGuid, UserTypeID = 4, StartDay = 0, StartTime = "00:00:00", EndDay = 7, EndTime = "00:00:00", FinalApproved = false, FlowLevel = 1 },
                new { ProjectGUID = p.ProjectGuid, UserTypeID = 5, StartDay = 0, StartTime = "00:00:00", EndDay = 40, EndTime = "23:00:00", FinalApproved = false, FlowLevel = 2 },
                new { ProjectGUID = p.ProjectGuid, UserTypeID = 3, StartDay = 0, StartTime = "00:00:00", EndDay = 40, EndTime = "23:00:00", FinalApproved = true, FlowLevel = 3 },
            }));
            // With the MC's window now covering days 0-40, the MC can save and approve week 5.
            await Json(await p.MC.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, p.MC5, 5, week5, 20, 10)));
            Assert.Equal(HttpStatusCode.OK, (await p.MC.PostAsJsonAsync("/api/WR_Comment/SaveConfirm", new { WeeklyReportGUID = week5, UserGUID = p.MC5, MCComment = "mc" })).StatusCode);
            // Week 1 began at today - 28, so the contractor's new days 0-7 ended at today - 21 and
            // the save is refused. Week 5 began today, so the same window is open.
            Assert.Contains("زمانبندی", await Refusal(await p.Contractor.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, p.Contractor4, 4, week1, 10, 0))));
            await Json(await p.Contractor.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, p.Contractor4, 4, week5, 10, 0)));
        }

        [Fact]
        public async Task ProgressImages_upload_to_temp_then_register_into_the_gallery_with_a_170x110_thumbnail()
        {
            var p = await NewPlanAsync();
            var week5 = await ReportAsync(p, 5);
            // At least two work envelopes are needed because each image below uses a different
            // one.
            var envelopes = (await Json(await p.Admin.GetAsync("/api/ProjectProgressImages/WorkEnvelope"))).GetProperty("data");
            Assert.True(envelopes.GetArrayLength() >= 2);
            // A PDF upload is refused with a message naming JPG.
            Assert.Contains("JPG", await Refusal(await p.Contractor.PostAsync("/api/ProjectProgressImages/UploadFile", FileForm("notes.pdf", new byte[] { 1 }))));

            var names = new List<string>();
            // Each image is a blank 400×300 bitmap encoded as PNG or JPEG to match its extension.
            // The upload returns a generated name, and the file sits under Files/Temp until it is
            // registered.
            foreach (var (file, wp, envelope) in new[] { ("site.png", p.Wp[0], envelopes[0]), ("office.jpg", p.Wp[1], envelopes[1]) })
            {
                using var bitmap = new System.Drawing.Bitmap(400, 300);
                using var ms = new MemoryStream();
                bitmap.Save(ms, file.EndsWith(".png") ? System.Drawing.Imaging.ImageFormat.Png : System.Drawing.Imaging.ImageFormat.Jpeg);
                var uploaded = await Json(await p.Contractor.PostAsync("/api/ProjectProgressImages/UploadFile", FileForm(file, ms.ToArray())));
                var name = uploaded.GetProperty("imageName").GetString();
                Assert.Equal("/Files/Temp/" + name, uploaded.GetProperty("path").GetString());
                Assert.True(File.Exists(Path.Combine("Files/Temp", name)));
                // Registering with the temp path moves the file to Files/Gallery/{projectId} and
                // writes a "_thumb" copy at 170×110. The 400×300 source has a different aspect, so
                // the size is fixed rather than scaled. RowOrder takes names.Count + 1, giving 1
                // and then 2.
                Assert.Equal(HttpStatusCode.OK, (await p.Contractor.PostAsJsonAsync("/api/ProjectProgressImages", new
                {
                    UserGUID = p.Contractor4, WorkPackageGUID = wp, WeeklyReportGUID = week5, FileName = uploaded.GetProperty("path").GetString(),
                    PictureTitle = "Title " + file, PictureLocation = "Unit", RowOrder = names.Count + 1, WorkEnvelopeID = envelope.GetProperty("id").GetInt32()
                })).StatusCode);
                names.Add(name);
                var gallery = Path.Combine("Files/Gallery", p.ProjectId.ToString());
                Assert.False(File.Exists(Path.Combine("Files/Temp", name)));
                Assert.True(File.Exists(Path.Combine(gallery, name)));
                using var thumb = System.Drawing.Image.FromFile(Path.Combine(gallery, Path.GetFileNameWithoutExtension(name) + "_thumb" + Path.GetExtension(name)));
                Assert.Equal((170, 110), (thumb.Width, thumb.Height));
            }
            // An unknown work package is refused with a not-found fragment.
            Assert.Contains("یافت نشد", await Refusal(await p.Contractor.PostAsJsonAsync("/api/ProjectProgressImages", new { UserGUID = p.Contractor4, WorkPackageGUID = Unknown, WeeklyReportGUID = week5, WorkEnvelopeID = 1 })));

            // The week's gallery lists both images in registration order, each tagged with report
            // number 5.
            var list = (await Json(await p.Admin.GetAsync($"/api/ProjectProgressImages/GetAllByProjectGUIDWeeklyReportGUID/{p.ProjectGuid}/{week5}/{AdminGuid}"))).GetProperty("data").EnumerateArray().ToList();
            Assert.Equal(names, list.Select(x => x.GetProperty("fileName").GetString()));
            Assert.Equal(new[] { "Title site.png", "Title office.jpg" }, list.Select(x => x.GetProperty("pictureTitle").GetString()));
            Assert.All(list, x => Assert.Equal(5, x.GetProperty("reportNO").GetInt32()));
            // GetItem on the second image returns WP2 and the name of the second work envelope.
            var item = (await Json(await p.Admin.GetAsync("/api/ProjectProgressImages/GetItem/" + list[1].GetProperty("guid").GetString()))).GetProperty("data");
            Assert.Equal(p.Wp[1], item.GetProperty("workPackageGUID").GetString());
            Assert.Equal(envelopes[1].GetProperty("name").GetString(), item.GetProperty("workEnvelopeName").GetString());
            // the week's gallery counts for the contractor's version
            var components = (await Json(await p.Admin.GetAsync("/api/WeeklyReport/CheckComponentCompleted/" + week5))).EnumerateArray();
            // Only the component entry with version 0 is checked for the gallery being completed.
            Assert.Contains(components, x => x.GetProperty("version").GetInt32() == 0 && x.GetProperty("componentText").GetString() == "گالری تصاویر" && x.GetProperty("completed").GetBoolean());
        }

        [Fact]
        public async Task Dashboard_gives_effective_dates_the_portfolios_weekly_summary_the_progress_series_and_SPI()
        {
            var p = await NewPlanAsync();
            var week5 = await ReportAsync(p, 5);
            // The contractor's rows give the weighted 29 that the progress series shows below.
            await Json(await p.Contractor.PostAsJsonAsync("/api/WR_WorkPackage", WpRows(p, p.Contractor4, 4, week5, 35, 20)));
            // Week 5's effective date is today + 6, in Persian form. The dashboard routes replace
            // its slashes with "*" so the date fits in one path segment.
            var effective = Persian(DateTime.Today.AddDays(6));
            Assert.Contains((await Json(await p.Admin.GetAsync("/api/Dashboard/GetEffectiveDate"))).EnumerateArray(), x => x.GetProperty("effectiveShamsiDate").GetString() == effective);

            // The admin's summary for portfolio 1 includes this project at week 5 with its report
            // number.
            var summary = (await Json(await p.Admin.GetAsync($"/api/Dashboard/GetAllWeeklyReportSummery/{AdminGuid}/1/{effective.Replace("/", "*")}"))).EnumerateArray()
                .First(x => x.GetProperty("projectGUID").GetString() == p.ProjectGuid);
            Assert.Equal(5, summary.GetProperty("weekNO").GetInt32());
            Assert.Equal($"{p.Code}-WR-005", summary.GetProperty("weeklyReportNO").GetString());
            // a user sees only the projects linked to them; a portfolio is required
            var other = (await Json(await p.Admin.GetAsync($"/api/Dashboard/GetAllWeeklyReportSummery/{p.Contractor4}/1/{effective.Replace("/", "*")}"))).EnumerateArray();
            // The contractor is linked only to this project, so the summary holds just that
            // project. Portfolio 0 is refused with 400.
            Assert.Equal(new[] { p.ProjectGuid }, other.Select(x => x.GetProperty("projectGUID").GetString()));
            Assert.Equal(HttpStatusCode.BadRequest, (await p.Admin.GetAsync($"/api/Dashboard/GetAllWeeklyReportSummery/{AdminGuid}/0/{effective.Replace("/", "*")}")).StatusCode);

            // The progress series labels include week "5", and the contractor series holds the
            // price-weighted 29. The SPI endpoint is only checked to return a number.
            var percent = await Json(await p.Admin.GetAsync($"/api/Dashboard/ProducePercent/{p.ProjectGuid}/false"));
            Assert.Contains("5", percent.GetProperty("labels").EnumerateArray().Select(x => x.GetString()));
            Assert.Contains(29m, percent.GetProperty("elementsContractor").EnumerateArray().Select(x => x.GetDecimal()));
            Assert.Equal(JsonValueKind.Number, (await Json(await p.Admin.GetAsync($"/api/Dashboard/GetAllSPIValue/1/{AdminGuid}/{effective.Replace("/", "*")}"))).ValueKind);
        }

        /// <summary>
        /// Generates the week and then looks up its GUID. Json asserts that generation succeeded,
        /// so calling this twice for the same week fails the test, since a second generation is
        /// refused.
        /// </summary>
        async Task<string> ReportAsync(Plan p, int week)
        {
            await Json(await p.Admin.GetAsync($"/api/WeeklyReport/GenerateNewReport/{p.ProjectGuid}/{AdminGuid}/{week}"));
            return (await Json(await p.Admin.GetAsync($"/api/WeeklyReport/GetReportGUID/{p.ProjectGuid}/{week}"))).GetString();
        }
    }
}
