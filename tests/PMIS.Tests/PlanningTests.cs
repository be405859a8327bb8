/*
 * Drives the planning endpoints of the API end to end over HTTP, each test logging in through the
 * shared PmisFactory fixture and asserting on the JSON, Shamsi date strings and refusal texts that
 * come back. The setup helpers build one chain of data: lookups, a project found again through its
 * grid, work packages, a draft replan, package baselines and a weekly plan, all returned together
 * as a Planned record. Json and Get fail a test on any non-success status, while Refused expects
 * exactly 400 and hands back the body so the server's message can be compared. Names made through
 * Unique keep each test's rows apart in one database. Call order matters: ChangeState switches a
 * replan between draft and active, and several tests save data before activating, then expect
 * saving to be refused afterwards.
 */
using System;
using System.Collections.Generic;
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
    // Project set-up and planning: projects, replans, work packages, baselines, weekly plans, milestones.
    [Collection("api")]
    public class PlanningTests
    {
        /// <summary>
        /// The administrator's user GUID, used as the UserGUID of replans and as the user segment
        /// of user-scoped grid and combo URLs.
        /// </summary>
        const string AdminGuid = "11111111-1111-1111-1111-111111111111";
        const string Weekly = "1"; // the seeded report period type of the default user-type schedule pattern
        /// <summary>
        /// A 91-day span from 2025-03-22 to 2025-06-21, which gives the thirteen weeks the weekly
        /// plans fill. Start shows as "1404/01/02" in the Shamsi form the API returns.
        /// </summary>
        static readonly DateTime Start = new DateTime(2025, 3, 22), End = new DateTime(2025, 6, 21);
        /// <summary>
        /// The xUnit collection fixture shared by every test in the "api" collection; LoginAsync
        /// returns a tuple whose first item is an authenticated HttpClient.
        /// </summary>
        private readonly PmisFactory _factory;
        public PlanningTests(PmisFactory factory) { _factory = factory; }

        // ---------- setup helpers ----------

        record Planned(HttpClient Client, string Project, string Replan, string Subject,
            Dictionary<string, string> Packages, Dictionary<string, int> Baselines);

        /// <summary>
        /// Appends the first eight hex digits of a fresh GUID, so Unique("plan") yields "plan" plus
        /// eight random characters. Grid filters and Single() lookups rely on this to match only
        /// the rows the current test made.
        /// </summary>
        static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Reads the body before asserting, so a failure message carries both the status code and
        /// the server's text.
        /// </summary>
        static async Task<JsonElement> Json(HttpResponseMessage response)
        {
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, (int)response.StatusCode + " " + text);
            // An empty body gives default (an Undefined JsonElement), so calls such as ChangeState
            // that return nothing only have their status checked and are not parsed.
            return text.Length == 0 ? default : JsonDocument.Parse(text).RootElement;
        }

        /// <summary>
        /// The API reads paging, filtering and sorting (filter, pageSize, TakeIndex, sortOrder,
        /// sortColumnName) from request headers, so each name/value pair is added as a header
        /// rather than a query string.
        /// </summary>
        static async Task<JsonElement> Get(HttpClient client, string url, params (string, string)[] headers)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            foreach (var (name, value) in headers) request.Headers.Add(name, value);
            return await Json(await client.SendAsync(request));
        }

        /// <summary>
        /// PostAsJsonAsync serializes with the web defaults, so the PascalCase names of the
        /// anonymous bodies go out in camelCase; replies are likewise read back with camelCase
        /// property names.
        /// </summary>
        static async Task<JsonElement> Post(HttpClient client, string url, object body) => await Json(await client.PostAsJsonAsync(url, body));

        /// <summary>
        /// Takes the call as an unawaited task and requires exactly 400 Bad Request; the raw body
        /// is returned unparsed because several refusals answer with plain text rather than JSON.
        /// </summary>
        static async Task<string> Refused(Task<HttpResponseMessage> call)
        {
            var response = await call;
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Maps the lookups by index: 0 area, 1 project type, 2 pre-start milestone, 3 contract
        /// type, 4 contractor, 5 executor, 6 MC company, matching the order LookupsAsync builds
        /// them. ProjectCode is the subject's last four characters; for prefix + "-a" that is two
        /// random hex digits plus "-a", so sibling projects get different codes. Portfolio 1 is the
        /// one the portfolio test expects to list the project.
        /// </summary>
        static object ProjectBody(string subject, int[] lookups, DateTime start, int reportPeriodTypeId) => new
        {
            ProjectSubject = subject, ProjectCode = subject.Substring(subject.Length - 4), AreaID = lookups[0], ProjectTypeID = lookups[1],
            ReportPeriodTypeID = reportPeriodTypeId, PreStartMilestoneID = lookups[2], ProjectContractTypeID = lookups[3],
            ContractorID = lookups[4], ExecutorNOCID = lookups[5], MCCompanyID = lookups[6], CurrencyID = 1, ProjectPortfolioID = 1,
            IssueUserTypeID = 3, ProjectActualStart = start, ContractPrice = 1000, ReportDaysOfWeek = 7, ReportStartDayPeriod = 1, EffectiveDayPeriod = 7
        };

        // The lookups a project names, each made through its own endpoint: area, project type, pre-start milestone,
        // contract type, contractor, client (executor) and MC companies, and a weekly report period type.
        static async Task<(int[] lookups, int reportPeriodType)> LookupsAsync(HttpClient client)
        {
            // Array order is fixed by ProjectBody's indexes. The three companies get UserTypeID 4,
            // 3 and 5; the schedule test shows types 4 and 3 named Contractor and Executor.
            var lookups = new[]
            {
                (await Post(client, "/api/Area", new { Name = Unique("area") })).GetInt32(),
                (await Post(client, "/api/ProjectType", new { Name = Unique("ptype") })).GetInt32(),
                (await Post(client, "/api/PreStartMilestone", new { Name = Unique("psm") })).GetInt32(),
                (await Post(client, "/api/ProjectContractType", new { Name = Unique("ctype") })).GetInt32(),
                (await Post(client, "/api/Company", new { Name = Unique("contractor"), Abbreviation = "C", UserTypeID = 4 })).GetInt32(),
                (await Post(client, "/api/Company", new { Name = Unique("client"), Abbreviation = "E", UserTypeID = 3 })).GetInt32(),
                (await Post(client, "/api/Company", new { Name = Unique("mc"), Abbreviation = "M", UserTypeID = 5 })).GetInt32(),
            };
            // A fresh seven-day period type per call; most tests pass it as the project's
            // ReportPeriodTypeID, while the schedule test uses the seeded Weekly type instead.
            var period = (await Post(client, "/api/ReportPeriodType", new { Name = Unique("week"), DayCount = 7, isPersian = true })).GetInt32();
            return (lookups, period);
        }

        /// <summary>
        /// Creating a project does not hand back its GUID here, so it is found by filtering the
        /// administrator's project grid on the unique subject. Single() throws when the filter
        /// matches none or several rows.
        /// </summary>
        static async Task<string> CreateProjectAsync(HttpClient client, string subject, int[] lookups, int reportPeriodTypeId, DateTime? start = null)
        {
            await Post(client, "/api/Project", ProjectBody(subject, lookups, start ?? Start, reportPeriodTypeId));
            // The filter goes as a header through Get, and the grid rows sit under "data".
            var grid = await Get(client, "/api/Project/GetAllProjectByUserGUIDForGrid/" + AdminGuid, ("filter", subject));
            return grid.GetProperty("data").EnumerateArray().Single().GetProperty("guid").GetString();
        }

        // A project with two work packages (WP1, WP2) and one WBS package (WB1), a draft replan from Start to End,
        // the baselines of the three packages in it (WP1 60 from Start to mid-May, WP2 40 from late April to End, WB1 100)
        // and a weekly plan for WP1 and WP2. The first package added the "--" whole-project package, whose baseline the replan made.
        async Task<Planned> PlannedProjectAsync()
        {
            // The argument-less login is the administrator, whose full name the replan grid
            // reports as "System Administrator".
            var (client, _) = await _factory.LoginAsync();
            var (lookups, period) = await LookupsAsync(client);
            var subject = Unique("plan");
            var project = await CreateProjectAsync(client, subject, lookups, period);
            // Two package types, one with IsWbs false and one with IsWbs true; the baseline and
            // combo endpoints split packages on this flag through their wbs path segment.
            var wpType = (await Post(client, "/api/WorkPackageType", new { Name = Unique("wpt"), IsWbs = false })).GetInt32();
            var wbsType = (await Post(client, "/api/WorkPackageType", new { Name = Unique("wbs"), IsWbs = true })).GetInt32();
            // WP1 and WP2 are ordinary packages and WB1 is the WBS one.
            foreach (var (no, type) in new[] { ("WP1", wpType), ("WP2", wpType), ("WB1", wbsType) })
                await Post(client, "/api/WorkPackage", new { ProjectGUID = project, WorkPackageNo = no, Name = "Package " + no, WorkPackageTypeID = type });
            // The replan answers with its GUID as a JSON string. It starts as a draft and
            // inactive, because baselines and weekly plans are refused once the plan is active.
            var replan = (await Post(client, "/api/ProjectReplan", new { ProjectGUID = project, UserGUID = AdminGuid, Name = "Plan A", StartDate = Start, EndDate = End, isDraft = true, isActive = false })).GetString();

            // Both the non-WBS and the WBS grids are read, so the dictionary maps every package
            // number, "--" included, to its GUID; a repeated number would overwrite the earlier
            // entry.
            var packages = new Dictionary<string, string>();
            foreach (var wbs in new[] { "false", "true" })
                foreach (var row in (await Get(client, $"/api/WorkPackageBaseline/GetAllWorkPackageBaselineByProjectGUIDProjectReplaneGUIDForPlannig/{project}/{replan}/{wbs}")).GetProperty("data").EnumerateArray())
                    packages[row.GetProperty("workPackageNo").GetString()] = row.GetProperty("workPackageGUID").GetString();
            // Both ordinary baselines go in one call with baseline number 0. WP1 runs from Start
            // to 2025-05-21 and WP2 from 2025-04-22 to End; later tests assert these prices and
            // finishes.
            await Post(client, "/api/WorkPackageBaseline", new object[]
            {
                new { WorkPackageGUID = packages["WP1"], WpBaselineNo = 0, WpPrice = 60, WpBaselineStart = Start, WpBaselineFinish = new DateTime(2025, 5, 21) },
                new { WorkPackageGUID = packages["WP2"], WpBaselineNo = 0, WpPrice = 40, WpBaselineStart = new DateTime(2025, 4, 22), WpBaselineFinish = End },
            });
            // The WBS package's baseline is posted in a call of its own, spanning the whole plan
            // at price 100.
            await Post(client, "/api/WorkPackageBaseline", new object[] { new { WorkPackageGUID = packages["WB1"], WpBaselineNo = 0, WpPrice = 100, WpBaselineStart = Start, WpBaselineFinish = End } });
            // Baseline ids are read from the replan-only grid, so "--" gets an id here too; these
            // ids key the weekly plan rows.
            var baselines = new Dictionary<string, int>();
            foreach (var wbs in new[] { "false", "true" })
                foreach (var row in (await Get(client, $"/api/WorkPackageBaseline/GetAllWorkPackageBaselineByProjectReplaneGUIDForPlannig/{replan}/{wbs}")).GetProperty("data").EnumerateArray())
                    baselines[row.GetProperty("workPackageNo").GetString()] = row.GetProperty("id").GetInt32();
            // Cumulative percentages capped at 100. WP1 with step 12 gives 12, 24, 36 … 96 in week
            // 8, then 100 from week 9 (9 × 12 = 108). WP2 with step 8 gives 40 in week 5 and
            // reaches 100 only in week 13 (13 × 8 = 104).
            foreach (var (no, step) in new[] { ("WP1", 12), ("WP2", 8) })
                await Post(client, "/api/WorkPackageWeeklyPlanProgress",
                    Enumerable.Range(1, 13).Select(week => new { WorkPackageBaselineID = baselines[no], WeekNO = week, PlanPercentComplete = Math.Min(100, week * step) }).ToArray());
            return new Planned(client, project, replan, subject, packages, baselines);
        }

        // Two milestone types, "Design<suffix>" and "Build<suffix>" (their GUIDs in that order), of a category and subcategory
        // of their own. MilestoneCategory and MilestoneSubCategory ask for operations 8 and 13: a planner user of its own
        // gets them through the identity endpoints.
        async Task<(string[] types, string suffix)> MilestoneTypesAsync(HttpClient admin)
        {
            // The suffix is "-" plus eight random hex digits; the types are named "Design<suffix>"
            // and "Build<suffix>", so EndsWith can tell them from any other type.
            var suffix = Unique("-");
            var userId = Unique("planner");
            // User type 1 with password "pw", so the same credentials can log this user in
            // straight after.
            await Post(admin, "/api/User", new { UserID = userId, Name = "Plan", Family = "Ner", UserTypeID = 1, Password = "pw", isActive = true, PasswordExpire = false });
            // The user grid filtered on the unique user id yields this user as the first row,
            // whose GUID the grants below need.
            var user = (await Get(admin, "/api/User", ("filter", userId))).GetProperty("data")[0].GetProperty("guid").GetString();
            await Post(admin, "/api/UserSoftware", new { UserGUID = user, SoftwareIDs = new[] { 1 } });
            await Post(admin, "/api/UserOperation", new { UserGUID = user, SoftwareOperationIDs = new[] { 8, 13 }, Granted = true });
            // A second client carrying the planner's session; only the category and subcategory
            // are made with it, while the types are made with the administrator client.
            var (planner, _) = await _factory.LoginAsync(userId, "pw");
            var category = (await Post(planner, "/api/MilestoneCategory", new { Name = Unique("cat") })).GetInt32();
            var sub = (await Post(planner, "/api/MilestoneSubCategory", new { Name = Unique("sub"), MilestoneCategoryID = category })).GetInt32();
            foreach (var name in new[] { "Design", "Build" })
                await Post(admin, "/api/MilestoneType", new { Name = name + suffix, MilestoneTypeEnglishName = name, MilestoneCategoryID = category, MilestoneSubCategoryID = sub });
            // The combo is scoped to the new subcategory, so it holds just the two types created
            // above.
            var combo = (await Get(admin, "/api/MilestoneType/GetForCombo/" + sub)).EnumerateArray().ToList();
            // Returns the GUIDs in the fixed order Design then Build, so callers index types[0]
            // for Design and types[1] for Build.
            return (new[] { "Design", "Build" }.Select(name => combo.Single(t => t.GetProperty("name").GetString().EndsWith(name + suffix)).GetProperty("guid").GetString()).ToArray(), suffix);
        }

        /// <summary>
        /// Reads the project's milestones from "data" with no paging headers.
        /// </summary>
        static async Task<JsonElement[]> Milestones(HttpClient client, string project) =>
            (await Get(client, "/api/ProjectMilestone/GetAllProjectMilestoneByProjectGUID/" + project)).GetProperty("data").EnumerateArray().ToArray();

        /// <summary>
        /// The weekly report grid keeps its rows under "collectionData" rather than "data"; the
        /// count of rows is the number of reporting periods.
        /// </summary>
        static async Task<JsonElement[]> ReportPeriods(HttpClient client, string project) =>
            (await Get(client, "/api/WeeklyReport/GetAllByProjectGUIDForGrid/" + project)).GetProperty("collectionData").EnumerateArray().ToArray();

        /// <summary>
        /// Opens an EPPlus package over the downloaded bytes; callers dispose it in a using block
        /// after writing their edits back with GetAsByteArray.
        /// </summary>
        static ExcelPackage Workbook(byte[] bytes) => new ExcelPackage(new MemoryStream(bytes));

        /// <summary>
        /// Sends the workbook as a multipart form field named "file". The file name is a parameter
        /// because the milestone import is also tested with a ".txt" name.
        /// </summary>
        static async Task<HttpResponseMessage> Upload(HttpClient client, string url, byte[] workbook, string fileName = "plan.xlsx")
        {
            var form = new MultipartFormDataContent { { new ByteArrayContent(workbook), "file", fileName } };
            return await client.PostAsync(url, form);
        }

        // ---------- Project ----------

        [Fact]
        public async Task Project_is_created_listed_read_and_updated()
        {
            // Two sibling projects share one prefix so that a single filter can page across both
            // of them.
            var (client, _) = await _factory.LoginAsync();
            var (lookups, period) = await LookupsAsync(client);
            var prefix = Unique("prj");
            var first = await CreateProjectAsync(client, prefix + "-a", lookups, period);
            var second = await CreateProjectAsync(client, prefix + "-b", lookups, period);

            var all = (await Get(client, "/api/Project/GetAllForCombo")).EnumerateArray().Select(p => p.GetProperty("guid").GetString()).ToList();
            Assert.Contains(first, all);
            Assert.Contains(second, all);
            // The combo scoped to the administrator and the two trailing segments is only checked
            // to include the second project.
            var mine = (await Get(client, $"/api/Project/GetForCombo/{AdminGuid}/1/1")).EnumerateArray().Select(p => p.GetProperty("guid").GetString()).ToList();
            Assert.Contains(second, mine);
            // With one row per page, TakeIndex 1 is the second page; totalRecord still counts both
            // filtered projects, and in the grid's order the "-b" project falls on that page.
            var page = await Get(client, "/api/Project/GetAllProjectByUserGUIDForGrid/" + AdminGuid, ("filter", prefix), ("pageSize", "1"), ("TakeIndex", "1"));
            Assert.Equal(2, page.GetProperty("totalRecord").GetInt32());
            Assert.Equal(second, page.GetProperty("data").EnumerateArray().Single().GetProperty("guid").GetString());

            var read = await Get(client, "/api/Project/" + first);
            // The three company ids come back as posted: indexes 4, 5 and 6 of the lookups.
            Assert.Equal(lookups[4], read.GetProperty("contractorID").GetInt32());
            Assert.Equal(lookups[5], read.GetProperty("executorNOCID").GetInt32());
            Assert.Equal(lookups[6], read.GetProperty("mcCompanyID").GetInt32());
            // Start (2025-03-22) shown in Shamsi form.
            Assert.Equal("1404/01/02", read.GetProperty("projectActualShamsiStart").GetString());
            Assert.Equal(Start, (await Get(client, "/api/Project/GetProjectStartDateByProjectGUID/" + first)).GetDateTime());
            var info = await Get(client, "/api/Project/GetProjectInfoByProjectGUID/" + first);
            // The company names start with the prefixes Unique was given in LookupsAsync.
            Assert.StartsWith("contractor", info.GetProperty("contractorName").GetString());
            Assert.StartsWith("mc", info.GetProperty("mcName").GetString());

            // The PUT sends a complete body with a new subject and a start one week earlier:
            // 2025-03-15, which reads back as "1403/12/25".
            await Json(await client.PutAsJsonAsync("/api/Project/" + first, ProjectBody(prefix + "-renamed", lookups, Start.AddDays(-7), period)));
            read = await Get(client, "/api/Project/" + first);
            Assert.Equal(prefix + "-renamed", read.GetProperty("projectSubject").GetString());
            Assert.Equal("1403/12/25", read.GetProperty("projectActualShamsiStart").GetString());
        }

        [Fact]
        public async Task Project_refuses_bad_input_and_its_stubs_answer_400()
        {
            var (client, _) = await _factory.LoginAsync();
            // Each call here is only checked for a 400; only the bare GET on /api/Project has its
            // body compared.
            await Refused(client.GetAsync($"/api/Project/GetForCombo/{AdminGuid}/1/-1"));
            await Refused(client.GetAsync("/api/Project/GetProjectStartDateByProjectGUID/" + Guid.Empty));
            // A currency id that no row carries refuses the create.
            await Refused(client.PostAsJsonAsync("/api/Project", new { ProjectSubject = Unique("bad"), CurrencyID = 987654 }));
            await Refused(client.PutAsJsonAsync("/api/Project/" + Guid.NewGuid(), new { ProjectSubject = "x", CurrencyID = 1 }));
            Assert.Equal("Hello, I'm project ;)", await Refused(client.GetAsync("/api/Project")));
            await Refused(client.DeleteAsync("/api/Project/1"));
        }

        [Fact]
        public async Task Project_start_may_not_move_after_the_active_plan_start()
        {
            // Round-trips the project read from the API as a dictionary, so every other field goes
            // back unchanged and only projectActualStart is replaced between the PUTs.
            var plan = await PlannedProjectAsync();
            var read = await Get(plan.Client, "/api/Project/" + plan.Project);
            var body = JsonSerializer.Deserialize<Dictionary<string, object>>(read.GetRawText());
            body["projectActualStart"] = Start.AddDays(1);
            // a draft plan does not hold the start back
            await Json(await plan.Client.PutAsJsonAsync("/api/Project/" + plan.Project, body));
            // The start goes back to Start before activation, so the project start equals the
            // plan's start when the rule is checked.
            body["projectActualStart"] = Start;
            await Json(await plan.Client.PutAsJsonAsync("/api/Project/" + plan.Project, body));

            // The first ChangeState makes the draft replan active; from then on the project start
            // may not be later than the active plan's start.
            await Json(await plan.Client.GetAsync("/api/ProjectReplan/ChangeState/" + plan.Replan));
            body["projectActualStart"] = Start.AddDays(1);
            // One day after the plan start (2025-03-23) is refused with this message, while a day
            // before (2025-03-21) is accepted below.
            Assert.Equal("تاریخ پروژه نمیتواند از تاریخ پلن فعال کوچکتر باشد", await Refused(plan.Client.PutAsJsonAsync("/api/Project/" + plan.Project, body)));
            body["projectActualStart"] = Start.AddDays(-1);
            await Json(await plan.Client.PutAsJsonAsync("/api/Project/" + plan.Project, body));
        }

        // ---------- ProjectReportGen ----------

        // GenerateProjectReport rebuilds the reporting periods from the project start to the end of the active plan's
        // "--" baseline. Its InitializationTimeBehindLevel1/2 steps are raw T-SQL for SQL Server: on the PostgreSQL
        // stand-in SQLCommandHelper's own catch ends them without effect, so nothing of them is asserted here.
        [Fact]
        public async Task GenerateProjectReport_rebuilds_the_reporting_periods_from_a_moved_start()
        {
            var plan = await PlannedProjectAsync();
            // Activating the plan builds the reporting periods: 13 weekly ones for the Start–End
            // span.
            await Json(await plan.Client.GetAsync("/api/ProjectReplan/ChangeState/" + plan.Replan));
            var periods = await ReportPeriods(plan.Client, plan.Project);
            Assert.Equal(13, periods.Length);
            // The grid lists the newest period first, so Last() is the earliest; "1404/01/04" is
            // 2025-03-24, the first Monday from the 2025-03-22 start.
            Assert.Equal("1404/01/04", periods.Last().GetProperty("reportStartShamsiDate").GetString()); // the first Monday from the start

            var body = JsonSerializer.Deserialize<Dictionary<string, object>>((await Get(plan.Client, "/api/Project/" + plan.Project)).GetRawText());
            // Moving the start 14 days earlier, to 2025-03-08, and regenerating adds two weeks: 13
            // + 2 = 15 periods, the earliest starting on Monday 2025-03-10 ("1403/12/20"). The
            // answer "16" is the number after the last period.
            body["projectActualStart"] = Start.AddDays(-14);
            await Json(await plan.Client.PutAsJsonAsync("/api/Project/" + plan.Project, body));
            Assert.Equal("16", (await Get(plan.Client, "/api/Project/GenerateProjectReport/" + plan.Project)).GetString());
            periods = await ReportPeriods(plan.Client, plan.Project);
            Assert.Equal(15, periods.Length);
            Assert.Equal("1403/12/20", periods.Last().GetProperty("reportStartShamsiDate").GetString());

            // An unknown project GUID is refused with a message that starts with "Step1 =>".
            Assert.StartsWith("Step1 =>", await Refused(plan.Client.GetAsync("/api/Project/GenerateProjectReport/" + Guid.NewGuid())));
        }

        // Its answer is the next period number, of any length: a plan of six weekly periods answers "7".
        [Fact]
        public async Task GenerateProjectReport_answers_the_next_period_number_of_any_length()
        {
            var (client, _) = await _factory.LoginAsync();
            var (lookups, period) = await LookupsAsync(client);
            var project = await CreateProjectAsync(client, Unique("short"), lookups, period);
            var wpType = (await Post(client, "/api/WorkPackageType", new { Name = Unique("wpt"), IsWbs = false })).GetInt32();
            await Post(client, "/api/WorkPackage", new { ProjectGUID = project, WorkPackageNo = "WP1", Name = "Package WP1", WorkPackageTypeID = wpType });
            // A plan from Start to Start + 41 days (2025-05-02) covers six weekly periods, so the
            // next period number is the single digit "7", against the two-digit "16" above.
            var replan = (await Post(client, "/api/ProjectReplan", new { ProjectGUID = project, UserGUID = AdminGuid, Name = "Plan S", StartDate = Start, EndDate = Start.AddDays(41), isDraft = true, isActive = false })).GetString();
            await Json(await client.GetAsync("/api/ProjectReplan/ChangeState/" + replan));
            Assert.Equal("7", (await Get(client, "/api/Project/GenerateProjectReport/" + project)).GetString());
        }

        // ---------- AppVersion, ProjectPortfolio ----------

        [Fact]
        public async Task AppVersion_is_PortalConfig_row_2()
        {
            var (client, _) = await _factory.LoginAsync();
            // The version is read as a plain JSON string.
            Assert.Equal("1.0.0", (await Get(client, "/api/Project/GetAppVersion")).GetString());
        }

        [Fact]
        public async Task ProjectPortfolio_lists_the_users_portfolios_and_a_portfolios_projects()
        {
            var (client, _) = await _factory.LoginAsync();
            var (lookups, period) = await LookupsAsync(client);
            var project = await CreateProjectAsync(client, Unique("pf"), lookups, period);

            var mine = (await Get(client, "/api/ProjectPortfolio/GetAllByUserGUID/" + AdminGuid)).EnumerateArray().ToList();
            // The administrator's list holds portfolio 1, flagged with showWP.
            Assert.Contains(mine, p => p.GetProperty("id").GetInt32() == 1 && p.GetProperty("showWP").GetBoolean());
            // a contractor of no project who names the administrator still gets only their own portfolios: none
            var userId = Unique("pfco");
            // User type 4 is the contractor type, and this user belongs to no project.
            await Post(client, "/api/User", new { UserID = userId, Name = "Port", Family = "Folio", UserTypeID = 4, Password = "pw", isActive = true, PasswordExpire = false });
            var user = (await Get(client, "/api/User", ("filter", userId))).GetProperty("data")[0].GetProperty("guid").GetString();
            // The software grant lets this user log in; no operations are granted.
            await Post(client, "/api/UserSoftware", new { UserGUID = user, SoftwareIDs = new[] { 1 } });
            var (contractor, _) = await _factory.LoginAsync(userId, "pw");
            Assert.Empty((await Get(contractor, "/api/ProjectPortfolio/GetAllByUserGUID/" + AdminGuid)).EnumerateArray());
            Assert.Contains((await Get(client, "/api/ProjectPortfolio/GetAllForCombo")).EnumerateArray(), p => p.GetProperty("id").GetInt32() == 1);
            // The new project lists under portfolio 1 because ProjectBody assigns every project
            // ProjectPortfolioID 1.
            Assert.Contains((await Get(client, "/api/ProjectPortfolio/GetAllProjects/1")).EnumerateArray(), p => p.GetProperty("guid").GetString() == project);
            // An unknown portfolio id gives an empty array rather than a refusal.
            Assert.Empty((await Get(client, "/api/ProjectPortfolio/GetAllProjects/987654")).EnumerateArray());
        }

        // ---------- UserTypeSchedule ----------

        [Fact]
        public async Task UserTypeSchedule_takes_the_default_pattern_and_is_replaced_by_a_posted_list()
        {
            var (client, _) = await _factory.LoginAsync();
            var (lookups, _) = await LookupsAsync(client);
            // Uses the seeded Weekly period type, since the default schedule pattern belongs to
            // it; a fresh type from LookupsAsync would be unused here.
            var project = await CreateProjectAsync(client, Unique("uts"), lookups, int.Parse(Weekly));
            const string grid = "/api/ProjectUserTypeSchedule/GetProjectUserTypeScheduleByProjectGUIDForGrid/";

            // A new project has no schedule rows yet, but the grid still carries its period type,
            // with a seven-day length.
            var empty = await Get(client, grid + project);
            Assert.Equal(0, empty.GetProperty("totalCount").GetInt32());
            Assert.Equal(7, empty.GetProperty("projectReportPeriodType").GetProperty("dayCount").GetInt32());
            // The default pattern for this project offers three rows before anything is copied.
            var pattern = await Get(client, "/api/ProjectUserTypeSchedule/GetDefualtUserTypeSchedulePatternListByProjectGUID/" + project);
            Assert.Equal(3, pattern.GetProperty("totalCount").GetInt32());

            // Copies the pattern into the project: rows for Contractor, MC and Executor, the last
            // one (Executor) being the final approver.
            Assert.True((await Get(client, $"/api/Project/SetDefaultUserTypeSchedulePattern/{project}/{Weekly}")).GetBoolean());
            var schedule = (await Get(client, grid + project)).GetProperty("data").EnumerateArray().ToList();
            Assert.Equal(new[] { "Contractor", "MC", "Executor" }, schedule.Select(s => s.GetProperty("userTypeName").GetString()));
            Assert.True(schedule.Last().GetProperty("finalApproved").GetBoolean());

            // Posting a list replaces the whole schedule: after it only the two posted rows remain
            // and the MC row is gone. UserTypeID 4 reads back as Contractor and 3 as Executor.
            await Post(client, "/api/ProjectUserTypeSchedule", new[]
            {
                new { ProjectGUID = project, UserTypeID = 4, StartDay = 1, StartTime = "09:00:00", EndDay = 3, EndTime = "12:00:00", FinalApproved = false, FlowLevel = 1 },
                new { ProjectGUID = project, UserTypeID = 3, StartDay = 4, StartTime = "09:00:00", EndDay = 6, EndTime = "12:00:00", FinalApproved = true, FlowLevel = 2 },
            });
            schedule = (await Get(client, grid + project)).GetProperty("data").EnumerateArray().ToList();
            Assert.Equal(new[] { "Contractor", "Executor" }, schedule.Select(s => s.GetProperty("userTypeName").GetString()));
            // Times are sent and read back as "hh:mm:ss" strings.
            Assert.Equal("09:00:00", schedule[0].GetProperty("startTime").GetString());

            // An empty list is refused with this message instead of clearing the schedule.
            Assert.Equal("مقداری جهت ذخیره در سیستم وجود ندارد", await Refused(client.PostAsJsonAsync("/api/ProjectUserTypeSchedule", new object[0])));
            // the copied helpers of this controller read the Project itself
            Assert.Equal(project, (await Get(client, "/api/ProjectUserTypeSchedule/" + project)).GetProperty("guid").GetString());
            // The bare GET on this controller answers 400.
            await Refused(client.GetAsync("/api/ProjectUserTypeSchedule"));
        }

        // ---------- ProjectReplan ----------

        [Fact]
        public async Task Replan_is_activated_extended_deactivated_and_deleted()
        {
            var plan = await PlannedProjectAsync();
            var c = plan.Client;
            // The filter header "Plan" matches "Plan A"; a filter with no match gives a zero
            // count, not a refusal.
            var grid = await Get(c, "/api/ProjectReplan/GetAllProjectReplanByProjectGUIDForGrid/" + plan.Project, ("filter", "Plan"));
            Assert.Equal(1, grid.GetProperty("totalCount").GetInt32());
            Assert.Equal("System Administrator", grid.GetProperty("data")[0].GetProperty("userFullName").GetString());
            Assert.Equal(0, (await Get(c, "/api/ProjectReplan/GetAllProjectReplanByProjectGUIDForGrid/" + plan.Project, ("filter", "nothing"))).GetProperty("totalCount").GetInt32());
            Assert.Equal(End, (await Get(c, "/api/ProjectReplan/GetProjectReplanEndDateByProjectReplaneGUID/" + plan.Replan)).GetDateTime());

            // Activating the replan flips it to active and not draft, after which deleting it is
            // refused with this message.
            await Json(await c.GetAsync("/api/ProjectReplan/ChangeState/" + plan.Replan));
            var replan = await Get(c, "/api/ProjectReplan/" + plan.Replan);
            Assert.True(replan.GetProperty("isActive").GetBoolean());
            Assert.False(replan.GetProperty("isDraft").GetBoolean());
            Assert.Equal("برنامه فعال شده است و شما دارد به حذف برنامه نمیباشید", await Refused(c.DeleteAsync("/api/ProjectReplan/" + plan.Replan)));

            // The new end date travels in the path with '*' separators because '/' would split the
            // route. 2025-05-01 is before the current end, so the request is refused and the
            // period count stays at 13.
            Assert.StartsWith("بازه انتخاب شده کوچکتر", await Refused(c.GetAsync($"/api/ProjectReplan/ExtendProjectPeriod/{plan.Replan}/{AdminGuid}/2025*05*01")));
            Assert.Equal(13, (await ReportPeriods(c, plan.Project)).Length);
            // Extending to 2025-07-21, 30 days past End, moves the plan end and adds reporting
            // periods: 13 → 18.
            await Json(await c.GetAsync($"/api/ProjectReplan/ExtendProjectPeriod/{plan.Replan}/{AdminGuid}/2025*07*21"));
            Assert.Equal(new DateTime(2025, 7, 21), (await Get(c, "/api/ProjectReplan/GetProjectReplanEndDateByProjectReplaneGUID/" + plan.Replan)).GetDateTime());
            Assert.Equal(18, (await ReportPeriods(c, plan.Project)).Length);
            // The first non-WBS row is the "--" whole-project baseline, whose finish follows the
            // extension to 2025-07-21 ("1404/04/30").
            var whole = (await Get(c, $"/api/WorkPackageBaseline/GetAllWorkPackageBaselineByProjectReplaneGUIDForPlannig/{plan.Replan}/false")).GetProperty("data")[0];
            Assert.Equal("1404/04/30", whole.GetProperty("wpBaselineShamsiFinish").GetString());

            // A second ChangeState turns the active plan back into a draft, which is why the
            // delete below succeeds.
            await Json(await c.GetAsync("/api/ProjectReplan/ChangeState/" + plan.Replan));
            Assert.True((await Get(c, "/api/ProjectReplan/" + plan.Replan)).GetProperty("isDraft").GetBoolean());
            await Json(await c.DeleteAsync("/api/ProjectReplan/" + plan.Replan));
            Assert.Empty((await Get(c, "/api/ProjectReplan/GetAllProjectReplanByProjectGUIDForCombo/" + plan.Project)).EnumerateArray());
            // Guid.Empty matches no replan, and both calls answer 400.
            await Refused(c.GetAsync("/api/ProjectReplan/ChangeState/" + Guid.Empty));
            await Refused(c.DeleteAsync("/api/ProjectReplan/" + Guid.Empty));
        }

        [Fact]
        public async Task A_new_replan_copies_the_active_plans_baselines_and_weekly_plan()
        {
            var plan = await PlannedProjectAsync();
            var c = plan.Client;
            // The first plan must be active for the new replan to copy its baselines and weekly
            // plan.
            await Json(await c.GetAsync("/api/ProjectReplan/ChangeState/" + plan.Replan));
            // Plan B ends on 2025-06-01, twenty days before Plan A's end, so copied finishes past
            // that date are cut back to it.
            var next = (await Post(c, "/api/ProjectReplan", new { ProjectGUID = plan.Project, UserGUID = AdminGuid, Name = "Plan B", StartDate = Start, EndDate = new DateTime(2025, 6, 1), isDraft = true, isActive = false })).GetString();

            var combo = (await Get(c, "/api/ProjectReplan/GetAllProjectReplanByProjectGUIDForCombo/" + plan.Project)).EnumerateArray().ToList();
            // The combo lists the newest replan first.
            Assert.Equal(new[] { "Plan B", "Plan A" }, combo.Select(r => r.GetProperty("name").GetString()));
            var rows = (await Get(c, $"/api/WorkPackageBaseline/GetAllWorkPackageBaselineByProjectReplaneGUIDForPlannig/{next}/false")).GetProperty("data").EnumerateArray()
                .ToDictionary(r => r.GetProperty("workPackageNo").GetString());
            // The copy gets baseline number 1 where the original was 0, and keeps WP1's price of
            // 60.
            Assert.Equal(1, rows["WP1"].GetProperty("wpBaselineNo").GetInt32());
            Assert.Equal(60m, rows["WP1"].GetProperty("wpPrice").GetDecimal());
            Assert.Equal("1404/03/11", rows["WP2"].GetProperty("wpBaselineShamsiFinish").GetString()); // cut to the new end
            Assert.Equal("1404/03/11", rows["--"].GetProperty("wpBaselineShamsiFinish").GetString());
            // The weekly-plan URL takes the project GUID, the baseline id and the replan GUID; the
            // copied WP1 weeks keep the 12-point steps posted in the original plan.
            var weeks = (await Get(c, $"/api/WorkPackageWeeklyPlanProgress/GetAllWorkPackageWeeklyPlanProgressByWorkPackageBaselineID/{plan.Project}/{rows["WP1"].GetProperty("id").GetInt32()}/{next}")).GetProperty("data").EnumerateArray().ToList();
            Assert.Equal(new[] { 12m, 24m, 36m }, weeks.Take(3).Select(w => w.GetProperty("planPercentComplete").GetDecimal()));
        }

        // ---------- WorkPackage ----------

        [Fact]
        public async Task WorkPackage_first_one_adds_the_whole_project_package_and_numbers_are_unique()
        {
            var plan = await PlannedProjectAsync();
            var c = plan.Client;
            // The first ordinary package added the whole-project entry, which only this
            // "WithAllProject" combo lists, ahead of the two ordinary packages.
            var withAll = (await Get(c, $"/api/WorkPackage/GetForComboByProjectGUID_IsWBS_WithAllProject/{plan.Project}/false")).EnumerateArray().Select(w => w.GetProperty("name").GetString()).ToList();
            Assert.Equal(new[] { "کل پروژه", "Package WP1", "Package WP2" }, withAll);
            // The plain combo leaves out both the whole-project entry and the WBS package; the WBS
            // combo lists only WB1.
            Assert.Equal(new[] { "Package WP1", "Package WP2" }, (await Get(c, $"/api/WorkPackage/GetForCombo/{plan.Project}/false")).EnumerateArray().Select(w => w.GetProperty("name").GetString()));
            Assert.Equal(new[] { "Package WB1" }, (await Get(c, $"/api/WorkPackage/GetForComboByProjectGUID_IsWBS/{plan.Project}/true")).EnumerateArray().Select(w => w.GetProperty("name").GetString()));
            // The combo by object GUID returns three entries for this project.
            Assert.Equal(3, (await Get(c, "/api/WorkPackage/GetForComboByObjectGUID/" + plan.Project)).GetArrayLength());

            // The package type is read back from WP1 so the duplicate and the added packages share
            // it.
            var type = (await Get(c, "/api/WorkPackage/" + plan.Packages["WP1"])).GetProperty("workPackageTypeID").GetInt32();
            // A second "WP1" in the same project is refused; the message is only checked at its
            // start.
            Assert.StartsWith("این شماره بسته", await Refused(c.PostAsJsonAsync("/api/WorkPackage", new { ProjectGUID = plan.Project, WorkPackageNo = "WP1", Name = "again", WorkPackageTypeID = type })));
            // The "Package" filter matches WP1 and WP2 on the non-WBS list, so the count is 2
            // while a one-row page at index 0 holds a single row under "allWorkPackage".
            var page = await Get(c, $"/api/WorkPackage/GetAllWorkPackageByProjectGUID/{plan.Project}/false", ("filter", "Package"), ("pageSize", "1"), ("TakeIndex", "0"));
            Assert.Equal(2, page.GetProperty("totalCount").GetInt32());
            Assert.Single(page.GetProperty("allWorkPackage").EnumerateArray());

            // The PUT renames WP2 and sets WpDisabled, which takes it out of the combos below.
            await Json(await c.PutAsJsonAsync("/api/WorkPackage/" + plan.Packages["WP2"], new { ProjectGUID = plan.Project, WorkPackageNo = "WP2", Name = "Mechanical", WorkPackageTypeID = type, WpDisabled = true }));
            var read = await Get(c, "/api/WorkPackage/" + plan.Packages["WP2"]);
            Assert.Equal("Mechanical", read.GetProperty("name").GetString());
            Assert.True(read.GetProperty("wpDisabled").GetBoolean());
            // a disabled package leaves the combos
            Assert.Equal(new[] { "Package WP1" }, (await Get(c, $"/api/WorkPackage/GetForCombo/{plan.Project}/false")).EnumerateArray().Select(w => w.GetProperty("name").GetString()));

            // The temporary package has no GUID returned to the test, so it is found in the combo
            // by name.
            await Post(c, "/api/WorkPackage", new { ProjectGUID = plan.Project, WorkPackageNo = "WP9", Name = "Temporary", WorkPackageTypeID = type });
            var temp = (await Get(c, $"/api/WorkPackage/GetForCombo/{plan.Project}/false")).EnumerateArray().Single(w => w.GetProperty("name").GetString() == "Temporary").GetProperty("guid").GetString();
            await Json(await c.DeleteAsync("/api/WorkPackage/" + temp));
            // After the delete only WP1 is left, since WP2 is disabled.
            Assert.Equal(1, (await Get(c, $"/api/WorkPackage/GetForCombo/{plan.Project}/false")).GetArrayLength());
            // Guid.Empty matches no package, so the delete is refused; the bare GET also answers
            // 400.
            await Refused(c.DeleteAsync("/api/WorkPackage/" + Guid.Empty));
            await Refused(c.GetAsync("/api/WorkPackage"));
        }

        // ---------- WorkPackageBaseline ----------

        [Fact]
        public async Task WorkPackageBaseline_grids_list_every_package_and_saving_is_refused_once_the_plan_is_active()
        {
            var plan = await PlannedProjectAsync();
            var c = plan.Client;
            var grid = (await Get(c, $"/api/WorkPackageBaseline/GetAllWorkPackageBaselineByProjectGUIDProjectReplaneGUIDForPlannig/{plan.Project}/{plan.Replan}/false")).GetProperty("data").EnumerateArray().ToList();
            // The whole-project row "--" comes first and cannot be planned; WP1 and WP2 can, since
            // each has a baseline in this plan.
            Assert.Equal(new[] { "--", "WP1", "WP2" }, grid.Select(r => r.GetProperty("workPackageNo").GetString()));
            Assert.Equal(new[] { false, true, true }, grid.Select(r => r.GetProperty("canPlan").GetBoolean()));
            // WP1's finish of 2025-05-21 in Shamsi form.
            Assert.Equal("1404/02/31", grid[1].GetProperty("wpBaselineShamsiFinish").GetString());
            var filtered = await Get(c, $"/api/WorkPackageBaseline/GetAllWorkPackageBaselineByProjectGUIDProjectReplaneGUIDForPlannig/{plan.Project}/{plan.Replan}/false", ("filter", "WP2"));
            Assert.Equal(1, filtered.GetProperty("totalCount").GetInt32());
            // The WBS grid for this replan holds only WB1, with its price of 100.
            var wbs = (await Get(c, $"/api/WorkPackageBaseline/GetAllWorkPackageBaselineByProjectReplaneGUIDForPlannig/{plan.Replan}/true")).GetProperty("data").EnumerateArray().Single();
            Assert.Equal(100m, wbs.GetProperty("wpPrice").GetDecimal());

            // a package added later has no baseline in the plan until one is saved for it
            var type = (await Get(c, "/api/WorkPackage/" + plan.Packages["WP1"])).GetProperty("workPackageTypeID").GetInt32();
            // WP3 is added after the baselines were saved.
            await Post(c, "/api/WorkPackage", new { ProjectGUID = plan.Project, WorkPackageNo = "WP3", Name = "Late", WorkPackageTypeID = type });
            var late = (await Get(c, $"/api/WorkPackageBaseline/GetAllWorkPackageBaselineByProjectReplaneGUIDForPlannig/{plan.Replan}/false")).GetProperty("data").EnumerateArray().Single(r => r.GetProperty("workPackageNo").GetString() == "WP3");
            // The grid lists WP3 anyway, with id 0 and canPlan false.
            Assert.Equal(0, late.GetProperty("id").GetInt32());
            Assert.False(late.GetProperty("canPlan").GetBoolean());

            // Once the plan is active, saving a baseline is refused with this message.
            await Json(await c.GetAsync("/api/ProjectReplan/ChangeState/" + plan.Replan));
            Assert.Equal("این برنامه بسته شده است و قابل تغییر نمیباشد", await Refused(c.PostAsJsonAsync("/api/WorkPackageBaseline",
                new[] { new { WorkPackageGUID = plan.Packages["WP1"], WpBaselineNo = 0, WpPrice = 10, WpBaselineStart = Start, WpBaselineFinish = End } })));
            // Row 1 is WP1; its price is still 60, so the refused save changed nothing.
            Assert.Equal(60m, (await Get(c, $"/api/WorkPackageBaseline/GetAllWorkPackageBaselineByProjectReplaneGUIDForPlannig/{plan.Replan}/false")).GetProperty("data")[1].GetProperty("wpPrice").GetDecimal());
        }

        [Fact]
        public async Task WorkPackageBaseline_workbook_is_downloaded_from_PlanTemplate_and_uploaded_back()
        {
            var plan = await PlannedProjectAsync();
            var c = plan.Client;
            // The download takes the replan GUID and the wbs flag, and lists only the non-WBS
            // packages that have baselines, so WP3-style late packages have no sheet.
            var response = await c.GetAsync($"/api/WorkPackageBaseline/DownloadExcelFile/{plan.Replan}/false");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // The file name comes back as "GeologyData.xlsx" and is asserted as it stands.
            Assert.Equal("GeologyData.xlsx", response.Content.Headers.ContentDisposition.FileName);
            byte[] changed;
            using (var book = Workbook(await response.Content.ReadAsByteArrayAsync()))
            {
                // One MasterPlan sheet plus one sheet per plannable package, named by package
                // number.
                Assert.Equal(new[] { "MasterPlan", "WP1", "WP2" }, book.Workbook.Worksheets.Select(w => w.Name));
                var master = book.Workbook.Worksheets["MasterPlan"];
                // Cell A1 of MasterPlan is a title carrying the project subject.
                Assert.Contains(plan.Subject, master.Cells[1, 1].Text);
                // Package rows start at row 3: column 2 holds the package number and column 1 the
                // package GUID, which the upload uses to match each row back to its package.
                Assert.Equal(new[] { "--", "WP1", "WP2" }, new[] { 3, 4, 5 }.Select(r => master.Cells[r, 2].Text));
                Assert.Equal(plan.Packages["WP1"], master.Cells[4, 1].Text);
                // Column 8 holds the price and column 7 the finish date.
                Assert.Equal("60", master.Cells[4, 8].Text);
                var wp2 = book.Workbook.Worksheets["WP2"];
                Assert.Equal(15, wp2.Dimension.End.Row); // title, header and 13 weeks
                // Row 1 is the title and row 2 the header, so week n sits on row n + 2; week 5 is
                // row 7, and WP2's 5 × 8 = 40.
                Assert.Equal("40", wp2.Cells[7, 4].Text); // week 5

                master.Cells[4, 8].Value = "70";
                // The finish is written as DateTime.ToString(), so it is in the test machine's
                // culture format and the upload has to parse that.
                master.Cells[4, 7].Value = new DateTime(2025, 5, 28).ToString();
                master.Cells[3, 8].Value = "5"; // the whole-project package is never changed from the workbook
                wp2.Cells[8, 4].Value = "55"; // week 6
                wp2.Cells[4, 4].Value = "30"; // week 2, before the package starts: 0
                // The edited workbook is captured before the package is disposed.
                changed = book.GetAsByteArray();
            }
            // A successful upload answers with an empty JSON array.
            Assert.Equal("[]", await (await Upload(c, "/api/WorkPackageBaseline/UploadFile/" + plan.Replan, changed)).Content.ReadAsStringAsync());

            var rows = (await Get(c, $"/api/WorkPackageBaseline/GetAllWorkPackageBaselineByProjectReplaneGUIDForPlannig/{plan.Replan}/false")).GetProperty("data").EnumerateArray().ToList();
            // The order is "--", WP1, WP2: the whole project stays at 100 despite the 5 written in
            // its row, WP1 takes the new 70 and WP2 keeps 40.
            Assert.Equal(new[] { 100m, 70m, 40m }, rows.Select(r => r.GetProperty("wpPrice").GetDecimal()));
            Assert.Equal(new DateTime(2025, 5, 28), rows[1].GetProperty("wpBaselineFinish").GetDateTime());
            // WP2's weekly plan is read with the baseline id saved during setup.
            var weeks = (await Get(c, $"/api/WorkPackageWeeklyPlanProgress/GetAllWorkPackageWeeklyPlanProgressByWorkPackageBaselineID/{plan.Project}/{plan.Baselines["WP2"]}/{plan.Replan}")).GetProperty("data").EnumerateArray()
                .Select(w => w.GetProperty("planPercentComplete").GetDecimal()).ToList();
            // Index 1 is week 2; the 30 written there became 0 because WP2 starts on 2025-04-22,
            // after that week.
            Assert.Equal(0m, weeks[1]);
            Assert.Equal(55m, weeks[5]);
        }

        // ---------- WPWeeklyPlan ----------

        [Fact]
        public async Task WeeklyPlan_lists_the_plan_weeks_saves_them_and_is_refused_once_the_plan_is_active()
        {
            var plan = await PlannedProjectAsync();
            var c = plan.Client;
            // The weekly plan URL for WP1's baseline in this replan, reused before and after
            // activation.
            string url = $"/api/WorkPackageWeeklyPlanProgress/GetAllWorkPackageWeeklyPlanProgressByWorkPackageBaselineID/{plan.Project}/{plan.Baselines["WP1"]}/{plan.Replan}";
            var weeks = (await Get(c, url)).GetProperty("data").EnumerateArray().ToList();
            Assert.Equal(13, weeks.Count);
            // The first week is dated 2025-03-31 ("1404/01/11").
            Assert.Equal("1404/01/11", weeks[0].GetProperty("weekDate").GetString());
            // Week 3 is 3 × 12 = 36 and still editable while the plan is a draft.
            Assert.Equal(36m, weeks[2].GetProperty("planPercentComplete").GetDecimal());
            Assert.True(weeks[2].GetProperty("canEdit").GetBoolean());
            Assert.False(weeks[12].GetProperty("canEdit").GetBoolean()); // after the package's finish
            // Week 13 is min(100, 13 × 12 = 156) = 100.
            Assert.Equal(100m, weeks[12].GetProperty("planPercentComplete").GetDecimal());

            // Re-posting all thirteen weeks with a step of 10 overwrites the saved values, so week
            // 3 becomes 30.
            await Post(c, "/api/WorkPackageWeeklyPlanProgress", Enumerable.Range(1, 13).Select(w => new { WorkPackageBaselineID = plan.Baselines["WP1"], WeekNO = w, PlanPercentComplete = Math.Min(100, w * 10) }).ToArray());
            Assert.Equal(30m, (await Get(c, url)).GetProperty("data")[2].GetProperty("planPercentComplete").GetDecimal());

            await Json(await c.GetAsync("/api/ProjectReplan/ChangeState/" + plan.Replan));
            // After activation no week is editable, and a save is refused with this message.
            Assert.False((await Get(c, url)).GetProperty("data")[2].GetProperty("canEdit").GetBoolean());
            Assert.Equal("این برنامه بسته شده است و قابل تغییر نمیباشد", await Refused(c.PostAsJsonAsync("/api/WorkPackageWeeklyPlanProgress",
                new[] { new { WorkPackageBaselineID = plan.Baselines["WP1"], WeekNO = 1, PlanPercentComplete = 1 } })));
        }

        // ---------- ProjectMilestone ----------

        [Fact]
        public async Task ProjectMilestone_is_created_listed_updated_and_deleted()
        {
            var (client, _) = await _factory.LoginAsync();
            // types[0] is the Design type GUID and types[1] the Build one.
            var (types, _) = await MilestoneTypesAsync(client);
            var (lookups, period) = await LookupsAsync(client);
            var project = await CreateProjectAsync(client, Unique("ms"), lookups, period);
            // Kickoff and Spare share the Design type; Handover is Build.
            foreach (var (title, type) in new[] { ("Kickoff", types[0]), ("Handover", types[1]), ("Spare", types[0]) })
                await Post(client, "/api/ProjectMilestone", new { ProjectGUID = project, MilestoneTypeGUID = type, MilestoneTitle = title, MilestoneTitleP = title + "-p", MilestoneOrder = "1" });

            var list = await Milestones(client, project);
            Assert.Equal(3, list.Length);
            // The filter "o" matches Kickoff and Handover but not Spare, so the count is 2; with
            // one row per page, index 1 is the second page, which in the grid's order holds
            // Kickoff.
            var page = await Get(client, "/api/ProjectMilestone/GetAllProjectMilestoneByProjectGUID/" + project, ("filter", "o"), ("pageSize", "1"), ("TakeIndex", "1"));
            Assert.Equal(2, page.GetProperty("count").GetInt32());
            Assert.Equal("Kickoff", page.GetProperty("data").EnumerateArray().Single().GetProperty("milestoneTitle").GetString());

            var kickoff = list.Single(m => m.GetProperty("milestoneTitle").GetString() == "Kickoff").GetProperty("guid").GetString();
            // The PUT changes the type to Build, the title, the order and the priority flag, and
            // each is read back.
            await Json(await client.PutAsJsonAsync("/api/ProjectMilestone/" + kickoff, new { ProjectGUID = project, MilestoneTypeGUID = types[1], MilestoneTitle = "Start", MilestoneTitleP = "S", MilestoneOrder = "2", MilestonePriority = true }));
            var read = await Get(client, "/api/ProjectMilestone/" + kickoff);
            Assert.Equal("Start", read.GetProperty("milestoneTitle").GetString());
            Assert.Equal(types[1], read.GetProperty("milestoneTypeGUID").GetString());
            Assert.True(read.GetProperty("milestonePriority").GetBoolean());

            var spare = list.Single(m => m.GetProperty("milestoneTitle").GetString() == "Spare").GetProperty("guid").GetString();
            // Deleting Spare leaves two milestones.
            await Json(await client.DeleteAsync("/api/ProjectMilestone/" + spare));
            Assert.Equal(2, (await Milestones(client, project)).Length);
            // Guid.Empty matches no milestone, so the delete answers 400.
            await Refused(client.DeleteAsync("/api/ProjectMilestone/" + Guid.Empty));
        }

        // ---------- ProjectMilestoneImport ----------

        [Fact]
        public async Task ProjectMilestone_import_template_lists_the_types_and_upload_adds_milestones()
        {
            var (client, _) = await _factory.LoginAsync();
            // Only the suffix is needed here, to find the two types in the template's type list.
            var (_, suffix) = await MilestoneTypesAsync(client);
            var (lookups, period) = await LookupsAsync(client);
            var project = await CreateProjectAsync(client, Unique("imp"), lookups, period);

            // The template is fetched with a POST that has no body.
            var response = await client.PostAsync("/api/MilestoneType/DownloadTemplateFile", null);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            byte[] filled;
            using (var book = Workbook(await response.Content.ReadAsByteArrayAsync()))
            {
                var sheets = book.Workbook.Worksheets.ToList();
                // The first sheet is the input sheet and the second the list of milestone types.
                Assert.Equal(2, sheets.Count);
                var typeList = sheets[1];
                // Looks for the type-list row, from row 2 on below the header, whose column 4 ends
                // with the name plus suffix, and returns that row's column 1 as a string. Single()
                // throws when no row or several rows match.
                string Id(string name) => Convert.ToString(typeList.Cells[Enumerable.Range(2, typeList.Dimension.End.Row - 1).Single(r => typeList.Cells[r, 4].Text.EndsWith(name + suffix)), 1].Value);
                var input = sheets[0];
                // Input columns: 1 the type id, 2 the title, 3 the second title. Row 3 leaves
                // column 3 blank, which imports as an empty milestoneTitleP.
                input.Cells[2, 1].Value = Id("Design"); input.Cells[2, 2].Value = "Design done"; input.Cells[2, 3].Value = "DD";
                input.Cells[3, 1].Value = Id("Build"); input.Cells[3, 2].Value = "Commissioning";
                filled = book.GetAsByteArray();
            }
            // The upload takes the project GUID in the path.
            await Json(await Upload(client, "/api/MilestoneType/UploadFile/" + project, filled));
            var list = await Milestones(client, project);
            // The titles are sorted before comparing, since the test does not rely on the grid's
            // order.
            Assert.Equal(new[] { "Commissioning", "Design done" }, list.Select(m => m.GetProperty("milestoneTitle").GetString()).OrderBy(t => t));
            Assert.Equal("", list.Single(m => m.GetProperty("milestoneTitle").GetString() == "Commissioning").GetProperty("milestoneTitleP").GetString());
            // imported milestones are addressable like the posted ones
            var guid = list[0].GetProperty("guid").GetString();
            Assert.NotNull(guid);
            Assert.Equal(guid, (await Get(client, "/api/ProjectMilestone/" + guid)).GetProperty("guid").GetString());

            // The same workbook under a ".txt" name is accepted without error but adds nothing, so
            // the count stays at 2.
            await Json(await Upload(client, "/api/MilestoneType/UploadFile/" + project, filled, "milestones.txt"));
            Assert.Equal(2, (await Milestones(client, project)).Length);
            // An upload for Guid.Empty is refused.
            await Refused(Upload(client, "/api/MilestoneType/UploadFile/" + Guid.Empty, filled));
        }

        // ---------- MilestoneBaseline ----------

        [Fact]
        public async Task MilestoneBaseline_is_saved_sorted_exported_and_imported_within_the_plan()
        {
            var plan = await PlannedProjectAsync();
            var c = plan.Client;
            var (types, _) = await MilestoneTypesAsync(c);
            // Alpha gets the Build type and Beta and Gamma the Design type, so sorting by type and
            // sorting by name give different orders.
            foreach (var (title, type) in new[] { ("Alpha", types[1]), ("Beta", types[0]), ("Gamma", types[0]) })
                await Post(c, "/api/ProjectMilestone", new { ProjectGUID = plan.Project, MilestoneTypeGUID = type, MilestoneTitle = title, MilestoneOrder = "1" });
            var milestones = (await Milestones(c, plan.Project)).ToDictionary(m => m.GetProperty("milestoneTitle").GetString(), m => m.GetProperty("guid").GetString());
            string grid = "/api/MilestoneBaseline/GetAllMilestoneBaselineByProjectReplaneGUIDForPlannig/" + plan.Replan;

            // Before any baseline is saved, the grid still lists every milestone of the project,
            // each with an empty GUID.
            var none = (await Get(c, grid)).GetProperty("data").EnumerateArray().ToList();
            Assert.Equal(3, none.Count);
            Assert.All(none, m => Assert.Equal(Guid.Empty.ToString(), m.GetProperty("guid").GetString()));

            // Gamma's finish is sent as null and the save still succeeds.
            await Post(c, "/api/MilestoneBaseline", new object[]
            {
                new { ProjectMilestoneGUID = milestones["Alpha"], BaselineNo = 0, BaselineFinish = new DateTime(2025, 4, 10) },
                new { ProjectMilestoneGUID = milestones["Beta"], BaselineNo = 0, BaselineFinish = new DateTime(2025, 6, 1) },
                new { ProjectMilestoneGUID = milestones["Gamma"], BaselineNo = 0, BaselineFinish = (DateTime?)null },
            });
            // With only a sort order, the rows come back by milestone name, descending.
            var byName = await Get(c, grid, ("sortOrder", "desc"));
            Assert.Equal(new[] { "Gamma", "Beta", "Alpha" }, byName.GetProperty("data").EnumerateArray().Select(m => m.GetProperty("projectMilestoneName").GetString()));
            // Sorting by type name puts "Build…" before "Design…", so Alpha is first; its
            // 2025-04-10 finish reads "1404/01/21".
            var byType = (await Get(c, grid, ("sortColumnName", "MilestoneTypeName"), ("sortOrder", "asc"))).GetProperty("data").EnumerateArray().ToList();
            Assert.Equal("Alpha", byType.First().GetProperty("projectMilestoneName").GetString()); // "Build" before "Design"
            Assert.Equal("1404/01/21", byType.First().GetProperty("baselineShamsiFinish").GetString());

            // The template is made for this replan with a bodiless POST.
            var response = await c.PostAsync("/api/MilestoneBaseline/DownloadTemplateFile/" + plan.Replan, null);
            byte[] filled;
            using (var book = Workbook(await response.Content.ReadAsByteArrayAsync()))
            {
                var sheet = book.Workbook.Worksheets.Single();
                // Rows 2 to 4 are keyed by the milestone name in column 5; column 6 holds the
                // Gregorian finish and column 7 the Shamsi one.
                var rows = Enumerable.Range(2, 3).ToDictionary(r => sheet.Cells[r, 5].Text);
                // Beta's saved finish, 2025-06-01, in Shamsi form.
                Assert.Equal("1404/03/11", sheet.Cells[rows["Beta"], 7].Text);
                sheet.Cells[rows["Gamma"], 6].Value = new DateTime(2025, 5, 15).ToString(); // Gregorian, within the plan
                sheet.Cells[rows["Alpha"], 7].Value = "1404/02/10";            // Shamsi, within the plan
                sheet.Cells[rows["Beta"], 6].Value = new DateTime(2026, 1, 1).ToString();  // after the plan's end: ignored
                sheet.Cells[rows["Beta"], 7].Value = "";
                filled = book.GetAsByteArray();
            }
            await Json(await Upload(c, "/api/MilestoneBaseline/UploadFile/" + plan.Replan, filled));
            var after = (await Get(c, grid)).GetProperty("data").EnumerateArray().ToDictionary(m => m.GetProperty("projectMilestoneName").GetString(), m => m.GetProperty("baselineShamsiFinish").GetString());
            // Gamma's Gregorian 2025-05-15 is stored and shows as "1404/02/25".
            Assert.Equal("1404/02/25", after["Gamma"]);
            // Alpha's Shamsi entry is taken as written.
            Assert.Equal("1404/02/10", after["Alpha"]);
            // Beta's out-of-range date was ignored, so Beta keeps its earlier finish even though
            // its Shamsi cell was cleared.
            Assert.Equal("1404/03/11", after["Beta"]);
            // An upload for Guid.Empty is refused.
            await Refused(Upload(c, "/api/MilestoneBaseline/UploadFile/" + Guid.Empty, filled));

            // Once the plan is active, saving a milestone baseline is refused with the same
            // message as the package baselines and weekly plans.
            await Json(await c.GetAsync("/api/ProjectReplan/ChangeState/" + plan.Replan));
            Assert.Equal("این برنامه بسته شده است و قابل تغییر نمیباشد", await Refused(c.PostAsJsonAsync("/api/MilestoneBaseline",
                new[] { new { ProjectMilestoneGUID = milestones["Alpha"], BaselineNo = 0, BaselineFinish = new DateTime(2025, 4, 1) } })));
        }
    }
}
