/*
 * Integration tests that drive the PMIS web API over HTTP for issues, solutions, solution
 * histories, invoices and their steps, and two maintenance endpoints. The first test to run builds
 * one shared World under a semaphore: a project, its users and lookups, and a generated report
 * period. Every later test in the class reuses that World while the factory is the same. Each
 * request goes through the HttpClient signed in as the user it acts for. JSON replies are read
 * through Json, which fails the test on any non-success status. Some checks also look at files on
 * disk or at database rows directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Npgsql;
using OfficeOpenXml;
using Xunit;

namespace PMIS.Tests
{
    // Issues, solutions and their history, invoices and their steps, the maintenance recalculations.
    [Collection("api")]
    public class IssuesAccountingTests
    {
        /// <summary>
        /// Requests that name this user go through World.Client, the client from the argument-less
        /// LoginAsync; the tests treat it as the admin and finance secretary.
        /// </summary>
        const string AdminGUID = "11111111-1111-1111-1111-111111111111";
        /// <summary>
        /// The project GUID that /checkservice/Get2 works on; the drilling test gives a project it
        /// has just made this GUID.
        /// </summary>
        const string FixedDrillingGUID = "0515fe09-0d72-4d5f-9620-b6594d2091d7";
        private readonly PmisFactory _factory;
        /// <summary>
        /// The factory comes from xUnit as the fixture of the "api" collection, so every test class
        /// in that collection shares one server and one database.
        /// </summary>
        public IssuesAccountingTests(PmisFactory factory) { _factory = factory; }

        // One project made through the API, shared by the tests of this class: an executor owns its issues
        // (IssueUserTypeID 3), the current report period is generated, and executor and contractor may write
        // in it all week while the MC's window is empty.
        class World
        {
            /// <summary>
            /// Client signed in through the argument-less LoginAsync; As returns it for AdminGUID.
            /// </summary>
            public HttpClient Client;
            /// <summary>
            /// User and project fields hold GUID strings. Name is the random "IA"+8-hex prefix that
            /// keeps this World's rows apart from rows made by other runs or other classes.
            /// </summary>
            public string Project, WorkPackage, Executor, Contractor, MC, Outsider, Name;
            /// <summary>
            /// Integer IDs as returned by the POST endpoints that created them.
            /// </summary>
            public int ExecutorCompany, ContractorCompany, Priority, IssueType, IssueCategory, WorkPackageType;
            /// <summary>
            /// Keyed by user GUID and filled in WorldAsync. As throws KeyNotFoundException for a
            /// GUID that is neither here nor AdminGUID.
            /// </summary>
            public System.Collections.Generic.Dictionary<string, HttpClient> Clients = new System.Collections.Generic.Dictionary<string, HttpClient>();
            // the client signed in as that user: the API takes the caller from the token
            public HttpClient As(string user) => user == AdminGUID ? Client : Clients[user];
        }
        /// <summary>
        /// Static because xUnit makes a new instance of the class for each test; the World has to
        /// outlive the instances.
        /// </summary>
        static World _world;
        /// <summary>
        /// The factory that built _world. When a different factory is injected, _world is stale and
        /// WorldAsync builds a new one.
        /// </summary>
        static PmisFactory _worldFactory;
        /// <summary>
        /// One permit, so concurrent callers wait while the first one builds; the rest then get the
        /// cached World.
        /// </summary>
        static readonly SemaphoreSlim _gate = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Builds the World on first call and returns the cached one afterwards. The order matters:
        /// users exist before their logins, the project before its memberships and work package,
        /// the active plan before the weekly report, and the report before the schedule.
        /// </summary>
        async Task<World> WorldAsync()
        {
            await _gate.WaitAsync();
            try
            {
                // Reuse needs both a built World and the same factory; otherwise the whole setup
                // runs again with a new prefix.
                if (_world != null && _worldFactory == _factory) return _world;
                var (c, _) = await _factory.LoginAsync();
                var w = new World { Client = c, Name = "IA" + Guid.NewGuid().ToString("N").Substring(0, 8) };
                // A seven-day period type; its ID is used only for the project made below.
                var period = await PostId(c, "/api/ReportPeriodType", new { Name = w.Name + " week", DayCount = 7, isPersian = true });
                // Company user types 3 and 4 line up with the executor and contractor users. A
                // solution's responsible company therefore decides which user type it belongs to;
                // see the userTypeID of 4 checked in the solution test.
                w.ExecutorCompany = await PostId(c, "/api/Company", new { Name = w.Name + " exec co", Abbreviation = "EX", UserTypeID = 3 });
                w.ContractorCompany = await PostId(c, "/api/Company", new { Name = w.Name + " contr co", Abbreviation = "CO", UserTypeID = 4 });
                w.Priority = await PostId(c, "/api/IssuePriority", new { Name = w.Name + " high" });
                w.IssueType = await PostId(c, "/api/IssueType", new { Name = w.Name + " technical" });
                w.IssueCategory = await PostId(c, "/api/IssueCategory", new { Name = w.Name + " design", RowOrder = 1 });
                // The chained assignment stores the work package type on the World for the
                // drilling test and keeps a local copy for the work package below.
                var wpType = w.WorkPackageType = await PostId(c, "/api/WorkPackageType", new { Name = w.Name + " civil", IsWbs = false, WorkPackageTypeDisabled = false });

                // User types are 3 for the executor, 4 for the contractor and 5 for the MC. The
                // outsider also has type 3 but never joins the project.
                w.Executor = await UserAsync(c, w.Name + "ex", 3);
                w.Contractor = await UserAsync(c, w.Name + "co", 4);
                w.MC = await UserAsync(c, w.Name + "mc", 5);
                w.Outsider = await UserAsync(c, w.Name + "out", 3);
                // Each user signs in with the "pw" password that UserAsync gave it, so its own
                // token names it as the caller.
                foreach (var (user, name) in new[] { (w.Executor, "ex"), (w.Contractor, "co"), (w.MC, "mc"), (w.Outsider, "out") })
                    w.Clients[user] = (await _factory.LoginAsync(w.Name + name, "pw")).client;

                // IssueUserTypeID 3 makes the executor type the owner of this project's issues.
                w.Project = await ProjectAsync(c, w.Name + " project", period, 3);
                // The outsider is left out on purpose; the invoice test relies on it seeing none
                // of this project's invoices.
                foreach (var u in new[] { w.Executor, w.Contractor, w.MC })
                    Assert.Equal(HttpStatusCode.OK, (await c.PostAsJsonAsync("/api/User/ChangeUserProjects", new { UserGUID = u, SoftwareID = 1, ProjectGUIDs = new[] { w.Project } })).StatusCode);
                await PostId(c, "/api/WorkPackage", new { ProjectGUID = w.Project, WorkPackageNo = "WP1", Name = "Package one", WorkPackageTypeID = wpType, WpDisabled = false });
                // POST returns only an ID, so the GUID is read back from the list; element [0] is
                // the only work package this project has.
                w.WorkPackage = (await Json(await c.GetAsync($"/api/WorkPackage/GetAllWorkPackageByProjectGUID/{w.Project}/false"))).GetProperty("allWorkPackage")[0].GetProperty("guid").GetString();
                // The weekly report endpoints below are called only after an active plan exists.
                await ActivePlanAsync(c, w.Project);

                // generate the report of the period that is running now
                var weeks = (await Json(await c.GetAsync($"/api/WeeklyReport/GetAllByProjectGUIDForGrid/{w.Project}"))).GetProperty("collectionData");
                // The highest week number in the grid is taken as the period that is running now.
                var current = weeks.EnumerateArray().Max(x => x.GetProperty("weekNo").GetInt32());
                Assert.Equal(HttpStatusCode.OK, (await c.GetAsync($"/api/WeeklyReport/GenerateNewReport/{w.Project}/{AdminGUID}/{current}")).StatusCode);
                // Each tuple is (UserTypeID, EndDay, FlowLevel). Types 3 and 4 get windows from
                // day 0 to day 7, the whole week. Type 5 ends at day 0, so its window is empty.
                // The flow order is contractor 1, MC 2, executor 3, and only type 3 is
                // FinalApproved.
                var schedule = new[] { (3, 7, 3), (4, 7, 1), (5, 0, 2) }.Select(s => new
                {
                    ProjectGUID = w.Project, UserTypeID = s.Item1, StartDay = 0, StartTime = "00:00:00", EndDay = s.Item2, EndTime = "00:00:00",
                    FinalApproved = s.Item1 == 3, FlowLevel = s.Item3
                });
                // The schedule is posted as one array covering all three user types.
                Assert.Equal(HttpStatusCode.OK, (await c.PostAsJsonAsync("/api/ProjectUserTypeSchedule", schedule)).StatusCode);
                // Set only after every step has passed. If a step throws, the cached fields stay
                // as they were, and the next test builds again.
                _worldFactory = _factory;
                // Assigns and returns the World in one expression.
                return _world = w;
            }
            finally { _gate.Release(); }
        }

        /// <summary>
        /// Fails with the status code and the raw body in the message, so a refused call shows the
        /// server's text. Otherwise it parses the body as a JsonElement.
        /// </summary>
        static async Task<JsonElement> Json(HttpResponseMessage r)
        {
            Assert.True(r.IsSuccessStatusCode, r.StatusCode + " " + await r.Content.ReadAsStringAsync());
            return await r.Content.ReadFromJsonAsync<JsonElement>();
        }

        /// <summary>
        /// Expects the response body to be a bare JSON integer, the new row's ID.
        /// </summary>
        static async Task<int> PostId(HttpClient c, string url, object body) => (await Json(await c.PostAsJsonAsync(url, body))).GetInt32();

        /// <summary>
        /// Creates a user with password "pw" and finds its GUID with the "filter" header. It takes
        /// data[0], which holds because the prefixed name is unique. It then grants software 1,
        /// which the later LoginAsync and project membership calls use.
        /// </summary>
        static async Task<string> UserAsync(HttpClient c, string name, int type)
        {
            await PostId(c, "/api/User", new { UserID = name, Name = name, Family = "T", UserTypeID = type, Password = "pw", isActive = true, PasswordExpire = false });
            var req = new HttpRequestMessage(HttpMethod.Get, "/api/User");
            req.Headers.Add("filter", name);
            var guid = (await Json(await c.SendAsync(req))).GetProperty("data")[0].GetProperty("guid").GetString();
            await Json(await c.PostAsJsonAsync("/api/UserSoftware", new { UserGUID = guid, SoftwareIDs = new[] { 1 } }));
            return guid;
        }

        /// <summary>
        /// Creates a project and returns its GUID. ProjectCode is the first six characters of the
        /// name, so names shorter than six characters throw. Single throws if the combo list has no
        /// project, or more than one, with this exact name.
        /// </summary>
        static async Task<string> ProjectAsync(HttpClient c, string name, int period, int issueUserType)
        {
            await PostId(c, "/api/Project", new
            {
                ProjectSubject = name, ProjectCode = name.Substring(0, 6), ReportPeriodTypeID = period, EffectiveDayPeriod = 6, ReportStartDayPeriod = 6,
                ProjectActualStart = DateTime.Today.AddDays(-30), CurrencyID = 1, IssueUserTypeID = issueUserType, ProjectPortfolioID = 1
            });
            var all = await Json(await c.GetAsync("/api/Project/GetAllForCombo"));
            return all.EnumerateArray().Single(p => p.GetProperty("name").GetString() == name).GetProperty("guid").GetString();
        }

        /// <summary>
        /// Creates Plan 1 as a draft spanning thirty days back to sixty days ahead. It runs
        /// whileDraft while the plan is still a draft, then calls ChangeState, which the tests rely
        /// on to make it the active plan. Returns the plan GUID.
        /// </summary>
        static async Task<string> ActivePlanAsync(HttpClient c, string project, Func<string, Task> whileDraft = null)
        {
            var plan = (await Json(await c.PostAsJsonAsync("/api/ProjectReplan", new
            {
                ProjectGUID = project, UserGUID = AdminGUID, Name = "Plan 1", StartDate = DateTime.Today.AddDays(-30), EndDate = DateTime.Today.AddDays(60), isDraft = true, isActive = false
            }))).GetString();
            // The drilling test uses this hook to add baselines and drill plans before the plan
            // leaves the draft state.
            if (whileDraft != null) await whileDraft(plan);
            Assert.Equal(HttpStatusCode.OK, (await c.GetAsync($"/api/ProjectReplan/ChangeState/{plan}")).StatusCode);
            return plan;
        }

        static async Task<string> UploadAsync(HttpClient c, string url, string text)
        {
            // The text is sent as multipart field "file" under the name letter.txt.
            var form = new MultipartFormDataContent { { new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(text)), "file", "letter.txt" } };
            // The reply is a JSON string: the preview path of the uploaded file.
            return (await Json(await c.PostAsync(url, form))).GetString();
        }

        /// <summary>
        /// Posts the issue, then finds its GUID through the admin's grid, filtered by title. It
        /// takes the first row, so callers give each issue a unique title.
        /// </summary>
        static async Task<string> IssueAsync(World w, string user, string title, bool escalated = false, string file = null)
        {
            Assert.Equal(HttpStatusCode.OK, (await IssuePost(w, user, title, escalated, file)).StatusCode);
            return (await IssueGrid(w, new { ProjectGUID = w.Project, UserGUID = AdminGUID }, ("filter", title))).GetProperty("data")[0].GetProperty("guid").GetString();
        }

        /// <summary>
        /// Sent through the client of the given user, so the server sees that user as the caller.
        /// Every issue is raised by the contractor company, with status 1. FileName passes the
        /// preview path from UploadAsync, or null.
        /// </summary>
        static Task<HttpResponseMessage> IssuePost(World w, string user, string title, bool escalated = false, string file = null) =>
            w.As(user).PostAsJsonAsync("/api/Issue", new
            {
                ProjectGUID = w.Project, UserGUID = user, WorkPackageGUID = w.WorkPackage, RaisedByCompanyID = w.ContractorCompany, RaiseDate = DateTime.Today,
                Title = title, Description = "d", Cause = "c", IssuePriorityID = w.Priority, IssueTypeID = w.IssueType, IssueCategoryID = w.IssueCategory,
                IssueStatusID = 1, isEscalated = escalated, FileName = file
            });

        /// <summary>
        /// Uses reflection to read UserGUID from the anonymous filter object and picks that user's
        /// client. Every filter passed in must carry a string UserGUID property. The header pairs
        /// carry filter, sort and paging values.
        /// </summary>
        static async Task<JsonElement> IssueGrid(World w, object filter, params (string, string)[] headers)
        {
            var req = new HttpRequestMessage(HttpMethod.Post, "/api/Issue/GetAllIssueByProjectGUIDForGrid") { Content = JsonContent.Create(filter) };
            foreach (var (k, v) in headers) req.Headers.Add(k, v);
            return await Json(await w.As((string)filter.GetType().GetProperty("UserGUID").GetValue(filter)).SendAsync(req));
        }

        /// <summary>
        /// Always posted by the executor, naming SolutionStatusID 2; the solution test shows the
        /// server stores 1 instead. The GUID is then found by title through the admin client with
        /// Single, so titles must be unique within the issue.
        /// </summary>
        static async Task<string> SolutionAsync(World w, string issue, string title, int company, string file = null)
        {
            var r = await w.As(w.Executor).PostAsJsonAsync("/api/Solution", new
            {
                IssueGUID = issue, UserGUID = w.Executor, ResponsibleCompanyID = company, Title = title, Description = "d", DueDate = DateTime.Today.AddDays(10),
                CausingChange = false, SolutionStatusID = 2, FileName = file
            });
            await Json(r);
            // The solution grid returns its rows under "list", not "data".
            var list = (await Json(await w.Client.PostAsJsonAsync("/api/Solution/GetAllSolutionByIssueGUIDForGrid", new { IssueGUID = issue }))).GetProperty("list");
            return list.EnumerateArray().Single(s => s.GetProperty("title").GetString() == title).GetProperty("guid").GetString();
        }

        /// <summary>
        /// The body names the same user whose client sends it, unless a test wants to name someone
        /// else.
        /// </summary>
        static Task<HttpResponseMessage> HistoryPost(World w, string solution, string user, int status, DateTime completion, string text) =>
            w.As(user).PostAsJsonAsync("/api/SolutionHistory", new { SolutionGUID = solution, UserGUID = user, SolutionStatusID = status, CompletionDate = completion, Description = text });

        /// <summary>
        /// Resolves a folder relative to the test process's working directory. The file checks
        /// assume the server under test writes its uploads below that same directory.
        /// </summary>
        static string TempDir(string configured) => Path.Combine(Directory.GetCurrentDirectory(), configured);

        [Fact]
        public async Task Issue_is_made_with_its_uploaded_file_listed_updated_closed_reopened_and_deleted()
        {
            var w = await WorldAsync();
            var c = w.Client;
            var tag = w.Name + " job" + Guid.NewGuid().ToString("N").Substring(0, 4);
            // Upload first: the server returns a preview path under /Files/IssueTemp/, and that
            // path is what the issue post carries.
            var preview = await UploadAsync(c, "/api/Issue/UploadFile", "issue letter");
            Assert.StartsWith("/Files/IssueTemp/", preview);
            // Strips the prefix, leaving the stored file name that the later checks look for.
            var file = preview.Substring("/Files/IssueTemp/".Length);
            // The executor's issue is escalated and carries the file; the admin's has neither.
            var first = await IssueAsync(w, w.Executor, tag + " valves late", true, preview);
            var second = await IssueAsync(w, AdminGUID, tag + " crane broken");

            // the file left IssuePathTemp for IssuePath/<ProjectID>/, and the edit form gives its download URL
            Assert.False(File.Exists(Path.Combine(TempDir("Files/IssueTemp"), file)));
            // The project's numeric ID is part of the download URL, so the pattern below accepts
            // any run of digits.
            var one = await Json(await c.GetAsync($"/api/Issue/{first}"));
            var url = one.GetProperty("fileName").GetString();
            Assert.Matches("^/Files/Issue/[0-9]+/" + file + "$", url);
            // The URL without its leading slash is also the file's path under the working
            // directory.
            Assert.True(File.Exists(Path.Combine(Directory.GetCurrentDirectory(), url.TrimStart('/'))));

            // Other tests add issues to the same project, so only titles with this test's tag are
            // compared. Ascending order puts "crane" before "valves".
            var grid = await IssueGrid(w, new { ProjectGUID = w.Project, UserGUID = AdminGUID }, ("sortColumnName", "Title"), ("sortOrder", "asc"));
            Assert.Equal(new[] { tag + " crane broken", tag + " valves late" }, grid.GetProperty("data").EnumerateArray().Select(i => i.GetProperty("title").GetString()).Where(t => t.StartsWith(tag)));

            // The executor edits its issue: a new title, the executor company as raiser, and an
            // empty FileName, which removes the attached file.
            var edit = await w.As(w.Executor).PutAsJsonAsync($"/api/Issue/{first}", new
            {
                ProjectGUID = w.Project, UserGUID = w.Executor, WorkPackageGUID = w.WorkPackage, RaisedByCompanyID = w.ExecutorCompany, RaiseDate = DateTime.Today,
                Title = tag + " valves very late", IssuePriorityID = w.Priority, IssueTypeID = w.IssueType, IssueCategoryID = w.IssueCategory, IssueStatusID = 1, FileName = ""
            });
            Assert.Equal(HttpStatusCode.OK, edit.StatusCode);
            one = await Json(await c.GetAsync($"/api/Issue/{first}"));
            Assert.Equal(tag + " valves very late", one.GetProperty("title").GetString());
            Assert.Equal("", one.GetProperty("fileName").GetString());
            // The file has gone from disk as well as from the record.
            Assert.False(File.Exists(Path.Combine(Directory.GetCurrentDirectory(), url.TrimStart('/'))));

            // The open count is read first and compared relative to it, because issues from other
            // tests in the World change the absolute number.
            var open = (await Json(await w.As(w.Executor).GetAsync($"/api/Issue/GetOpenIssueCount/{w.Executor}"))).GetInt32();
            // Closing lowers the count by one; the admin reopening brings it back.
            Assert.Equal(HttpStatusCode.OK, (await w.As(w.Executor).GetAsync($"/api/Issue/CloseIssue/{first}/{w.Executor}")).StatusCode);
            Assert.Equal(open - 1, (await Json(await w.As(w.Executor).GetAsync($"/api/Issue/GetOpenIssueCount/{w.Executor}"))).GetInt32());
            Assert.Equal(HttpStatusCode.OK, (await c.GetAsync($"/api/Issue/OpenIssue/{first}/{AdminGUID}")).StatusCode);
            Assert.Equal(open, (await Json(await w.As(w.Executor).GetAsync($"/api/Issue/GetOpenIssueCount/{w.Executor}"))).GetInt32());

            // The admin created this issue, yet the executor may delete it: issue rights follow
            // the project's issue user type.
            Assert.Equal(HttpStatusCode.OK, (await w.As(w.Executor).GetAsync($"/api/Issue/Delete/{second}/{w.Executor}")).StatusCode);
            grid = await IssueGrid(w, new { ProjectGUID = w.Project, UserGUID = AdminGUID }, ("filter", tag + " crane"));
            Assert.Equal(0, grid.GetProperty("totalCount").GetInt32());
        }

        [Fact]
        public async Task Issue_grid_filters_by_FilterIssue_and_pages_by_headers()
        {
            var w = await WorldAsync();
            var tag = w.Name + " grid" + Guid.NewGuid().ToString("N").Substring(0, 4);
            // Three issues: a and c are escalated, b is not, and c is closed before the grid
            // queries.
            var a = await IssueAsync(w, w.Executor, tag + " a", escalated: true);
            await IssueAsync(w, w.Executor, tag + " b");
            var c3 = await IssueAsync(w, w.Executor, tag + " c", escalated: true);
            Assert.Equal(HttpStatusCode.OK, (await w.As(w.Executor).GetAsync($"/api/Issue/CloseIssue/{c3}/{w.Executor}")).StatusCode);
            var all = new { ProjectGUID = w.Project, UserGUID = AdminGUID };

            // Local helper that reads the titles of a grid page in order.
            string[] Titles(JsonElement g) => g.GetProperty("data").EnumerateArray().Select(i => i.GetProperty("title").GetString()).ToArray();
            // Descending by title gives c, b, a; with one row per page, TakeIndex 1 lands on b.
            // totalCount still reports all three matches, closed c included, not just the rows on
            // the page.
            var page = await IssueGrid(w, all, ("filter", tag), ("sortColumnName", "Title"), ("sortOrder", "desc"), ("pageSize", "1"), ("TakeIndex", "1"));
            Assert.Equal(3, page.GetProperty("totalCount").GetInt32());
            Assert.Equal(new[] { tag + " b" }, Titles(page));
            // The escalated filter keeps c even though it is closed; only ShowOpenIssue below
            // drops closed issues.
            var escalated = await IssueGrid(w, new { ProjectGUID = w.Project, UserGUID = AdminGUID, isEscalated = true, IssuePriorityID = w.Priority }, ("filter", tag), ("sortColumnName", "Title"), ("sortOrder", "asc"));
            Assert.Equal(new[] { tag + " a", tag + " c" }, Titles(escalated));
            var openOnly = await IssueGrid(w, new { ProjectGUID = w.Project, UserGUID = AdminGUID, ShowOpenIssue = true }, ("filter", tag), ("sortColumnName", "Title"), ("sortOrder", "asc"));
            Assert.Equal(new[] { tag + " a", tag + " b" }, Titles(openOnly));

            // "my task": issues with a solution whose responsible company has the caller's user type
            await SolutionAsync(w, a, "contractor part", w.ContractorCompany);
            // Only a has a solution whose responsible company has user type 4, so it is the only
            // issue in the contractor's "my task" view.
            var mine = await IssueGrid(w, new { ProjectGUID = w.Project, UserGUID = w.Contractor, isMyTask = true }, ("filter", tag));
            Assert.Equal(new[] { tag + " a" }, Titles(mine));
        }

        [Fact]
        public async Task Issue_rights_belong_to_the_projects_issue_user_type_and_the_issue_secretary()
        {
            var w = await WorldAsync();
            var c = w.Client;
            // The endpoint returns 11 for the executor, 12 for the admin and 0 for the contractor,
            // and the test pins those exact values.
            Assert.Equal(11, (await Json(await w.As(w.Executor).GetAsync($"/api/Issue/CheckUserTypeAccess/{w.Project}/{w.Executor}"))).GetInt32());
            Assert.Equal(12, (await Json(await c.GetAsync($"/api/Issue/CheckUserTypeAccess/{w.Project}/{AdminGUID}"))).GetInt32());
            Assert.Equal(0, (await Json(await w.As(w.Contractor).GetAsync($"/api/Issue/CheckUserTypeAccess/{w.Project}/{w.Contractor}"))).GetInt32());
            // the rights are the caller's, whichever user the request names
            Assert.Equal(0, (await Json(await w.As(w.Contractor).GetAsync($"/api/Issue/CheckUserTypeAccess/{w.Project}/{AdminGUID}"))).GetInt32());

            // The contractor may not raise an issue here, because this project gives issues to
            // user type 3; the error text names "Executor".
            var refused = await IssuePost(w, w.Contractor, w.Name + " not mine");
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
            Assert.Contains("Executor", await refused.Content.ReadAsStringAsync());
            var issue = await IssueAsync(w, w.Executor, w.Name + " rights");
            // Each refusal below comes from a caller outside the issue rights. Naming the admin or
            // the executor in the URL does not help, because the caller comes from the token.
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Contractor).GetAsync($"/api/Issue/CloseIssue/{issue}/{w.Contractor}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.MC).GetAsync($"/api/Issue/Delete/{issue}/{w.MC}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.MC).GetAsync($"/api/Issue/Delete/{issue}/{AdminGUID}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Contractor).GetAsync($"/api/Issue/CloseIssue/{issue}/{w.Executor}")).StatusCode);
            // The /api/Manual/OpenIssue route refuses the contractor too.
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Contractor).GetAsync($"/api/Manual/OpenIssue/{issue}/{w.Executor}")).StatusCode);
            // The contractor cannot add a solution, whether the body names the executor or the
            // contractor.
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Contractor).PostAsJsonAsync("/api/Solution", new
            {
                IssueGUID = issue, UserGUID = w.Executor, ResponsibleCompanyID = w.ContractorCompany, Title = "x", DueDate = DateTime.Today
            })).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Contractor).PostAsJsonAsync("/api/Solution", new
            {
                IssueGUID = issue, UserGUID = w.Contractor, ResponsibleCompanyID = w.ContractorCompany, Title = "x", DueDate = DateTime.Today
            })).StatusCode);

            // an issue with a solution cannot be deleted
            await SolutionAsync(w, issue, "keep", w.ExecutorCompany);
            // The solution named "keep" stays on the issue, and its presence alone blocks the
            // delete. The check looks for a fragment of the server's Persian message.
            var blocked = await w.As(w.Executor).GetAsync($"/api/Issue/Delete/{issue}/{w.Executor}");
            Assert.Equal(HttpStatusCode.BadRequest, blocked.StatusCode);
            Assert.Contains("راهکار", await blocked.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task Solution_is_made_with_status_1_and_its_file_listed_sorted_updated_and_deleted()
        {
            var w = await WorldAsync();
            var c = w.Client;
            var issue = await IssueAsync(w, w.Executor, w.Name + " solutions");
            // The solution upload also lands in the IssueTemp folder, which is why the same prefix
            // is stripped below.
            var preview = await UploadAsync(c, "/api/Solution/UploadFile", "solution letter");
            var file = preview.Substring("/Files/IssueTemp/".Length);
            // Due in ten days, with the uploaded file attached.
            var late = await SolutionAsync(w, issue, "late one", w.ContractorCompany, preview);
            // The admin adds a second solution due in two days. The status is not checked here;
            // the grid count of 2 below confirms it was saved.
            await c.PostAsJsonAsync("/api/Solution", new { IssueGUID = issue, UserGUID = AdminGUID, ResponsibleCompanyID = w.ExecutorCompany, Title = "early one", DueDate = DateTime.Today.AddDays(2) });

            var one = await Json(await c.GetAsync($"/api/Solution/{late}"));
            // Stored as status 1 even though SolutionAsync sent 2.
            Assert.Equal(1, one.GetProperty("solutionStatusID").GetInt32());
            // 4 is the user type of the responsible contractor company.
            Assert.Equal(4, one.GetProperty("userTypeID").GetInt32());
            // Unlike an issue, a solution returns the bare file name, not a URL.
            Assert.Equal(file, one.GetProperty("fileName").GetString());
            // The file has been moved to Files/Issue/<project ID>/, the folder that issue files
            // use.
            Assert.True(File.Exists(Path.Combine(TempDir("Files/Issue"), "" + await ProjectIdAsync(w), file)));

            // Both solutions have status 1. Sorting by due date ascending puts "early one" (two
            // days ahead) before "late one" (ten days ahead).
            var req = new HttpRequestMessage(HttpMethod.Post, "/api/Solution/GetAllSolutionByIssueGUIDForGrid") { Content = JsonContent.Create(new { IssueGUID = issue, SolutionStatusID = 1 }) };
            req.Headers.Add("sortColumnName", "DueShamsiDate");
            req.Headers.Add("sortOrder", "asc");
            var grid = await Json(await c.SendAsync(req));
            Assert.Equal(2, grid.GetProperty("totalCount").GetInt32());
            Assert.Equal(new[] { "early one", "late one" }, grid.GetProperty("list").EnumerateArray().Select(s => s.GetProperty("title").GetString()));
            var none = await Json(await c.PostAsJsonAsync("/api/Solution/GetAllSolutionByIssueGUIDForGrid", new { IssueGUID = issue, SolutionStatusID = 2 }));
            Assert.Equal(0, none.GetProperty("totalCount").GetInt32());

            // the edit form sends the GUID back with the rest; the status stays, the file is dropped
            var edit = await w.As(w.Executor).PutAsJsonAsync($"/api/Solution/{late}", new
            {
                GUID = late, IssueGUID = issue, UserGUID = w.Executor, ResponsibleCompanyID = w.ContractorCompany, Title = "later one", DueDate = DateTime.Today.AddDays(20),
                SolutionStatusID = 2, FileName = ""
            });
            // The edit is accepted: the title, due date and file change, while the status 2 sent
            // in the body is ignored.
            Assert.Equal(HttpStatusCode.OK, edit.StatusCode);
            one = await Json(await c.GetAsync($"/api/Solution/{late}"));
            Assert.Equal("later one", one.GetProperty("title").GetString());
            Assert.Equal(1, one.GetProperty("solutionStatusID").GetInt32());
            // Clearing FileName deletes the moved file from disk.
            Assert.False(File.Exists(Path.Combine(TempDir("Files/Issue"), "" + await ProjectIdAsync(w), file)));

            // The contractor is refused whether it names itself or the executor; the executor may
            // delete its own solution.
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Contractor).GetAsync($"/api/Solution/Delete/{late}/{w.Contractor}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Contractor).GetAsync($"/api/Solution/Delete/{late}/{w.Executor}")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await w.As(w.Executor).GetAsync($"/api/Solution/Delete/{late}/{w.Executor}")).StatusCode);
            // Only the admin's "early one" remains on the issue.
            Assert.Equal(1, (await Json(await c.PostAsJsonAsync("/api/Solution/GetAllSolutionByIssueGUIDForGrid", new { IssueGUID = issue }))).GetProperty("totalCount").GetInt32());
        }

        /// <summary>
        /// The project's numeric ID, used to build the Files/Issue/&lt;ID&gt; path.
        /// </summary>
        async Task<int> ProjectIdAsync(World w) => (await Json(await w.Client.GetAsync($"/api/Project/{w.Project}"))).GetProperty("id").GetInt32();

        [Fact]
        public async Task SolutionHistory_is_saved_once_a_period_inside_the_schedule_window_and_blocks_deleting_its_solution()
        {
            var w = await WorldAsync();
            var c = w.Client;
            var issue = await IssueAsync(w, w.Executor, w.Name + " history");
            // One solution per responsible company: user type 4 for the contractor's, type 3 for
            // the executor's.
            var contractors = await SolutionAsync(w, issue, "contractor's", w.ContractorCompany);
            var executors = await SolutionAsync(w, issue, "executor's", w.ExecutorCompany);

            // who may write: the responsible type and those later in the flow
            Assert.Equal(1, (await Json(await w.As(w.Executor).GetAsync($"/api/SolutionHistory/UserCanModifySolutionHistory/{contractors}/{w.Executor}"))).GetInt32());
            // With flow levels contractor 1, MC 2 and executor 3, the executor and the MC both
            // come after the contractor and may write on its solution. The contractor, at level 1,
            // comes before the executor and may not write on the executor's solution.
            Assert.Equal(1, (await Json(await w.As(w.MC).GetAsync($"/api/SolutionHistory/UserCanModifySolutionHistory/{contractors}/{w.MC}"))).GetInt32());
            Assert.Equal(0, (await Json(await w.As(w.Contractor).GetAsync($"/api/SolutionHistory/UserCanModifySolutionHistory/{executors}/{w.Contractor}"))).GetInt32());

            // The contractor writes status 2 with a completion three days ago. The executor then
            // writes status 1 with completion thirty days ahead. Two different writers in the same
            // period are both accepted.
            Assert.Equal(HttpStatusCode.OK, (await HistoryPost(w, contractors, w.Contractor, 2, DateTime.Today.AddDays(-3), "ordered")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await HistoryPost(w, contractors, w.Executor, 1, DateTime.Today.AddDays(30), "follow up")).StatusCode);
            // A second entry from the contractor on this solution in the same period is refused;
            // the Persian fragment is checked, not translated.
            var again = await HistoryPost(w, contractors, w.Contractor, 2, DateTime.Today, "again");
            Assert.Equal(HttpStatusCode.BadRequest, again.StatusCode);
            Assert.Contains("تنها در هر دوره", await again.Content.ReadAsStringAsync());
            // The flow lets the MC write, but its schedule window is empty (EndDay 0), so the
            // write is refused.
            var outside = await HistoryPost(w, contractors, w.MC, 2, DateTime.Today, "mc");
            Assert.Equal(HttpStatusCode.BadRequest, outside.StatusCode);
            Assert.Contains("جدول زمانبندی", await outside.Content.ReadAsStringAsync());
            // The admin has no place in the flow, so it is refused as well.
            Assert.Equal(HttpStatusCode.BadRequest, (await HistoryPost(w, contractors, AdminGUID, 2, DateTime.Today, "admin")).StatusCode);

            // the newest entry sets the solution's state; a completion after the effective date is a forecast
            var solution = await Json(await c.GetAsync($"/api/Solution/{contractors}"));
            // The executor's entry is the newest one, so its status (1) and future completion date
            // are the ones the solution now shows.
            Assert.Equal(1, solution.GetProperty("solutionStatusID").GetInt32());
            Assert.True(solution.GetProperty("isForecast").GetBoolean());
            var req = new HttpRequestMessage(HttpMethod.Get, $"/api/SolutionHistory/GetAllSolutionHistoryBySolutionGUIDForGrid/{contractors}");
            // With pageSize 1 the list holds one row, while totalCount still counts both entries.
            // The first row is the newest entry.
            req.Headers.Add("pageSize", "1");
            var grid = await Json(await c.SendAsync(req));
            Assert.Equal(2, grid.GetProperty("totalCount").GetInt32());
            var newest = grid.GetProperty("list")[0];
            Assert.Equal("follow up", newest.GetProperty("description").GetString());
            Assert.Equal("Executor", newest.GetProperty("userTypeName").GetString());
            var entry = newest.GetProperty("guid").GetString();
            Assert.Equal("follow up", (await Json(await c.GetAsync($"/api/SolutionHistory/{entry}"))).GetProperty("description").GetString());
            // its writer may edit it within the period
            Assert.Equal(HttpStatusCode.OK, (await w.As(w.Executor).PostAsJsonAsync("/api/SolutionHistory", new { GUID = entry, SolutionGUID = contractors, UserGUID = w.Executor, SolutionStatusID = 1, CompletionDate = DateTime.Today.AddDays(30), Description = "follow up 2" })).StatusCode);
            // Posting again with the entry's GUID edits that entry rather than adding a new one,
            // so the once-a-period refusal does not apply.
            Assert.Equal("follow up 2", (await Json(await c.GetAsync($"/api/SolutionHistory/{entry}"))).GetProperty("description").GetString());
            req = new HttpRequestMessage(HttpMethod.Get, $"/api/SolutionHistory/GetAllSolutionHistoryBySolutionGUIDForGrid/{contractors}");
            // "order" matches the contractor's "ordered" entry but not the edited "follow up 2",
            // so one row remains.
            req.Headers.Add("filter", "order");
            Assert.Equal(1, (await Json(await c.SendAsync(req))).GetProperty("totalCount").GetInt32());

            // Any history entry on the contractor's solution blocks deleting the solution.
            var blocked = await w.As(w.Executor).GetAsync($"/api/Solution/Delete/{contractors}/{w.Executor}");
            Assert.Equal(HttpStatusCode.BadRequest, blocked.StatusCode);
            Assert.Contains("سابقه", await blocked.Content.ReadAsStringAsync());

            // nothing may be written on a closed issue
            Assert.Equal(HttpStatusCode.OK, (await w.As(w.Executor).GetAsync($"/api/Issue/CloseIssue/{issue}/{w.Executor}")).StatusCode);
            // The executor has written nothing on its own solution this period, so the refusal
            // here comes from the closed issue.
            Assert.Equal(HttpStatusCode.BadRequest, (await HistoryPost(w, executors, w.Executor, 2, DateTime.Today, "closed")).StatusCode);

            // deleting an entry asks the same right as writing one: the admin, outside the flow, is refused; its writer is not
            Assert.Equal(HttpStatusCode.BadRequest, (await c.DeleteAsync($"/api/SolutionHistory/{entry}")).StatusCode);
            // The admin is refused and the executor, who wrote the entry, succeeds, even though
            // the issue is closed by now. One entry is left.
            Assert.Equal(HttpStatusCode.OK, (await w.As(w.Executor).DeleteAsync($"/api/SolutionHistory/{entry}")).StatusCode);
            Assert.Equal(1, (await Json(await c.GetAsync($"/api/SolutionHistory/GetAllSolutionHistoryBySolutionGUIDForGrid/{contractors}"))).GetProperty("totalCount").GetInt32());
        }

        /// <summary>
        /// The invoice counterpart of IssueGrid: it picks the client from the filter's UserGUID and
        /// posts to /api/Invoice/GetAll.
        /// </summary>
        static async Task<JsonElement> InvoiceGrid(World w, object filter, params (string, string)[] headers)
        {
            var req = new HttpRequestMessage(HttpMethod.Post, "/api/Invoice/GetAll") { Content = JsonContent.Create(filter) };
            foreach (var (k, v) in headers) req.Headers.Add(k, v);
            return await Json(await w.As((string)filter.GetType().GetProperty("UserGUID").GetValue(filter)).SendAsync(req));
        }

        /// <summary>
        /// The reply is a JSON string holding the new invoice's GUID. Type 1 is used unless the
        /// caller gives another.
        /// </summary>
        static async Task<string> InvoiceAsync(World w, string user, string title, int type = 1) =>
            (await Json(await w.As(user).PostAsJsonAsync("/api/Invoice", new { ProjectGUID = w.Project, UserGUID = user, RequestTitle = title, InvoiceTypeID = type }))).GetString();

        /// <summary>
        /// Always read through the admin client. The steps come back under "result" in title order.
        /// </summary>
        static async Task<JsonElement[]> StepsAsync(World w, string invoice) =>
            (await Json(await w.Client.GetAsync($"/api/InvoiceDetail/GetByInvoiceGUID/{invoice}"))).GetProperty("result").EnumerateArray().ToArray();

        [Fact]
        public async Task Invoice_is_made_with_one_empty_step_per_title_listed_exported_and_deleted_by_the_secretary()
        {
            var w = await WorldAsync();
            var c = w.Client;
            var tag = w.Name + " inv" + Guid.NewGuid().ToString("N").Substring(0, 4);
            // The contractor creates "a" with type 1; the admin creates "b" with type 2.
            var first = await InvoiceAsync(w, w.Contractor, tag + " a");
            await InvoiceAsync(w, AdminGUID, tag + " b", 2);
            // A new invoice gets eight steps, one for each title ID from 1 to 8 in order. None has
            // a letter date yet.
            Assert.Equal(Enumerable.Range(1, 8), (await StepsAsync(w, first)).Select(s => s.GetProperty("invoiceTitleID").GetInt32()));
            Assert.All(await StepsAsync(w, first), s => Assert.Equal(JsonValueKind.Null, s.GetProperty("letterDate").ValueKind));
            // An unknown project GUID is refused.
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Contractor).PostAsJsonAsync("/api/Invoice", new { ProjectGUID = Guid.NewGuid(), UserGUID = w.Contractor, RequestTitle = "x", InvoiceTypeID = 1 })).StatusCode);

            // Invoice rows come under "payload" and are filtered to this test's tag.
            string[] Titles(JsonElement g) => g.GetProperty("payload").EnumerateArray().Select(i => i.GetProperty("requestTitle").GetString()).Where(t => t.StartsWith(tag)).ToArray();
            // ProjectName is given as the World's prefix; the rows checked below all belong to its
            // main project.
            var filter = new { UserGUID = AdminGUID, isClosed = false, ProjectName = w.Name };
            Assert.Equal(new[] { tag + " b", tag + " a" }, Titles(await InvoiceGrid(w, filter, ("sortColumnName", "RequestTitle"), ("sortOrder", "desc"))));
            Assert.Equal(new[] { tag + " a", tag + " b" }, Titles(await InvoiceGrid(w, filter, ("sortColumnName", "RequestTitle"), ("sortOrder", "asc"))));
            // One row per page; totalCount reports every match, which is at least this test's two
            // invoices.
            var page = await InvoiceGrid(w, filter, ("sortColumnName", "InvoiceID"), ("sortOrder", "asc"), ("pageSize", "1"), ("TakeIndex", "0"));
            Assert.Single(page.GetProperty("payload").EnumerateArray());
            Assert.True(page.GetProperty("totalCount").GetInt32() >= 2);
            Assert.Empty(Titles(await InvoiceGrid(w, new { UserGUID = AdminGUID, isClosed = true, ProjectName = w.Name })));
            // The outsider has no membership in the project, so none of its invoices reach it. The
            // contractor sees both, including the admin's "b".
            Assert.Empty(Titles(await InvoiceGrid(w, new { UserGUID = w.Outsider, isClosed = false })));
            Assert.Equal(2, Titles(await InvoiceGrid(w, new { UserGUID = w.Contractor, isClosed = false })).Length);

            // The export takes the same filter as the grid. The checks rely on its layout: sheet
            // "WeeklyReport", headers in row 3 from "ProjectName" in column 1 to "level8DelayDay"
            // in column 32, and request titles in column 4.
            var excel = await c.PostAsJsonAsync("/api/Invoice/DownloadExcelFile", filter);
            Assert.Equal(HttpStatusCode.OK, excel.StatusCode);
            using (var book = new ExcelPackage(new MemoryStream(await excel.Content.ReadAsByteArrayAsync())))
            {
                var sheet = book.Workbook.Worksheets["WeeklyReport"];
                Assert.Equal("ProjectName", sheet.Cells[3, 1].Text);
                Assert.Equal("level8DelayDay", sheet.Cells[3, 32].Text);
                // Data starts at row 4, so End.Row - 3 rows are read, from row 4 to the last used
                // row.
                var rows = Enumerable.Range(4, sheet.Dimension.End.Row - 3).Select(r => sheet.Cells[r, 4].Text).Where(t => t.StartsWith(tag)).ToArray();
                Assert.Equal(2, rows.Length);
            }

            // Only the admin passes. The contractor fails even when it names the admin, because
            // the caller comes from the token.
            Assert.Equal(HttpStatusCode.OK, (await c.GetAsync($"/api/Invoice/CheckUserForEdit/{AdminGUID}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Contractor).GetAsync($"/api/Invoice/CheckUserForEdit/{w.Contractor}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Contractor).GetAsync($"/api/Invoice/CheckUserForEdit/{AdminGUID}")).StatusCode);

            // eight steps: neither the creator nor another user may delete it, the finance secretary may
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Contractor).DeleteAsync($"/api/Invoice/{first}/{w.Contractor}")).StatusCode);
            // The contractor who created it, the executor, and the contractor naming the admin are
            // all refused. An empty GUID is refused too.
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Executor).DeleteAsync($"/api/Invoice/{first}/{w.Executor}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Contractor).DeleteAsync($"/api/Invoice/{first}/{AdminGUID}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await c.DeleteAsync($"/api/Invoice/{Guid.Empty}/{AdminGUID}")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await c.DeleteAsync($"/api/Invoice/{first}/{AdminGUID}")).StatusCode);
            // Only "b" is left of this test's invoices.
            Assert.Equal(new[] { tag + " b" }, Titles(await InvoiceGrid(w, filter)));
        }

        /// <summary>
        /// Posts one step. LetterDate is sent as a yyyy-MM-dd string. RequestTitle and
        /// InvoiceTypeID ride along, so a step with a null invoice GUID can create its invoice.
        /// </summary>
        static Task<HttpResponseMessage> StepPost(World w, string invoice, string user, int title, DateTime letter, decimal amount) =>
            w.As(user).PostAsJsonAsync("/api/InvoiceDetail", new
            {
                InvoiceGUID = invoice, ProjectGUID = w.Project, UserGUID = user, InvoiceTitleID = title, LetterNO = "L-" + title, LetterDate = letter.ToString("yyyy-MM-dd"),
                Amount = amount, ConvertAmount = 1, CurrencyID = 1, Description = "step " + title, RequestTitle = w.Name + " steps", InvoiceTypeID = 1
            });

        [Fact]
        public async Task InvoiceDetail_steps_follow_the_role_rules_and_only_the_last_step_is_deleted()
        {
            var w = await WorldAsync();
            var c = w.Client;
            var day = DateTime.Today.AddDays(-20);
            // Step 1 sent with no invoice GUID creates the invoice and returns its GUID. The step
            // is dated twenty days ago with an amount of 1000.
            var invoice = (await Json(await StepPost(w, null, w.Contractor, 1, day, 1000))).GetString();
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Contractor).PostAsJsonAsync("/api/InvoiceDetail", new
            {
                ProjectGUID = Guid.NewGuid(), UserGUID = w.Contractor, InvoiceTitleID = 1, LetterDate = "2026-01-01", Amount = 1, ConvertAmount = 1, CurrencyID = 1, InvoiceTypeID = 1
            })).StatusCode);

            // The combo lists type 1, the type the steps in this test use.
            var combo = (await Json(await c.GetAsync("/api/InvoiceDetail/InvoiceTypeCombo"))).GetProperty("result");
            Assert.Contains(combo.EnumerateArray(), t => t.GetProperty("id").GetInt32() == 1);
            // After step 1, the next title is 2, the last amount is 1000, and the boundary is step
            // 1's letter date plus 7 days.
            var next = await Json(await c.GetAsync($"/api/InvoiceDetail/GetNextInvoiceTitle/{invoice}"));
            Assert.Equal(2, next.GetProperty("nextInvoiceTitleID").GetInt32());
            Assert.Equal(1000m, next.GetProperty("lastAmount").GetDecimal());
            Assert.Equal(day.AddDays(7), next.GetProperty("currentStepBoundryTime").GetDateTime());
            // The GetCurrentInvoiceTitle route with 5 in its path also returns 2 for this invoice.
            Assert.Equal(2, (await Json(await c.GetAsync($"/api/InvoiceDetail/GetCurrentInvoiceTitle/{invoice}/5"))).GetProperty("nextInvoiceTitleID").GetInt32());

            // the contractor makes step 1 only, the executor steps 2 and 3 only
            Assert.Equal(HttpStatusCode.BadRequest, (await StepPost(w, invoice, w.Contractor, 2, day.AddDays(1), 900)).StatusCode);
            // The contractor is refused step 2 and the executor is refused step 4. The executor
            // then adds step 2 at day+10 and step 3 at day+11.
            Assert.Equal(HttpStatusCode.BadRequest, (await StepPost(w, invoice, w.Executor, 4, day.AddDays(1), 900)).StatusCode);
            await Json(await StepPost(w, invoice, w.Executor, 2, day.AddDays(10), 900));
            await Json(await StepPost(w, invoice, w.Executor, 3, day.AddDays(11), 900));
            var steps = await StepsAsync(w, invoice);
            Assert.Equal(new[] { 1, 2, 3 }, steps.Select(s => s.GetProperty("invoiceTitleID").GetInt32()));
            var step2 = steps[1].GetProperty("guid").GetString();
            var step3 = steps[2].GetProperty("guid").GetString();
            var got = await Json(await c.GetAsync($"/api/InvoiceDetail/{step2}"));
            Assert.Equal(invoice, got.GetProperty("invoiceGUID").GetString());
            // The earliest letter date allowed for step 2 is step 1's date.
            Assert.Equal(day, got.GetProperty("minLetterDate").GetDateTime());
            var grid = (await InvoiceGrid(w, new { UserGUID = AdminGUID, isClosed = false, ProjectName = w.Name })).GetProperty("payload").EnumerateArray().Single(i => i.GetProperty("guid").GetString() == invoice);
            Assert.Equal(900m, grid.GetProperty("level2Amount").GetDecimal());
            Assert.Equal(3, grid.GetProperty("level2DelayDay").GetInt32()); // 10 days against a wait of 7
            // From step 1 at day to step 3 at day+11 is 11 days.
            Assert.Equal(11, grid.GetProperty("totalProcessDay").GetInt32());

            // an earlier step is changed by the finance secretary only
            object Edit(string user, int title, DateTime letter) => new
            {
                InvoiceGUID = invoice, ProjectGUID = w.Project, UserGUID = user, InvoiceTitleID = title, LetterNO = "E", LetterDate = letter.ToString("yyyy-MM-dd"),
                Amount = 950, ConvertAmount = 1, CurrencyID = 1, RequestTitle = w.Name + " steps (secretary)", InvoiceTypeID = 2
            };
            // The Edit helper changes the amount to 950, the type to 2 and the date to day+5. The
            // executor is refused whether it names itself or the admin; the admin's client
            // succeeds.
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Executor).PutAsJsonAsync($"/api/InvoiceDetail/{step2}", Edit(w.Executor, 2, day.AddDays(5)))).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Executor).PutAsJsonAsync($"/api/InvoiceDetail/{step2}", Edit(AdminGUID, 2, day.AddDays(5)))).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await c.PutAsJsonAsync($"/api/InvoiceDetail/{step2}", Edit(AdminGUID, 2, day.AddDays(5)))).StatusCode);
            Assert.Equal(950m, (await StepsAsync(w, invoice))[1].GetProperty("amount").GetDecimal());
            // The type sent in the edit is now the step's type.
            Assert.Equal(2, (await StepsAsync(w, invoice))[1].GetProperty("invoiceTypeID").GetInt32());

            // the final step closes the invoice; deleting it opens it again
            await Json(await StepPost(w, invoice, AdminGUID, 8, day.AddDays(15), 940));
            // The admin adds step 8 at day+15 with 940, skipping titles 4 to 7. Step 8 moves the
            // invoice into the closed list, and payAmount takes its amount.
            var closed = (await InvoiceGrid(w, new { UserGUID = AdminGUID, isClosed = true, ProjectName = w.Name })).GetProperty("payload").EnumerateArray().Single(i => i.GetProperty("guid").GetString() == invoice);
            Assert.Equal(940m, closed.GetProperty("payAmount").GetDecimal());
            // Index 3, because the steps are now titles 1, 2, 3 and 8.
            var step8 = (await StepsAsync(w, invoice))[3].GetProperty("guid").GetString();
            // Step 3 is not the last step, so even its creator may not delete it. Deleting step 8
            // moves the invoice back to the open list.
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Executor).DeleteAsync($"/api/InvoiceDetail/{step3}/{w.Executor}")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await c.DeleteAsync($"/api/InvoiceDetail/{step8}/{AdminGUID}")).StatusCode);
            Assert.Contains((await InvoiceGrid(w, new { UserGUID = AdminGUID, isClosed = false, ProjectName = w.Name })).GetProperty("payload").EnumerateArray(), i => i.GetProperty("guid").GetString() == invoice);

            // the last step goes by its creator or the secretary; the only step takes the invoice with it
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Contractor).DeleteAsync($"/api/InvoiceDetail/{step3}/{w.Contractor}")).StatusCode);
            // The contractor created neither this step nor is it the secretary, and naming the
            // admin does not change that. The executor, who created step 3, may delete it now that
            // it is last.
            Assert.Equal(HttpStatusCode.BadRequest, (await w.As(w.Contractor).DeleteAsync($"/api/InvoiceDetail/{step3}/{AdminGUID}")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await w.As(w.Executor).DeleteAsync($"/api/InvoiceDetail/{step3}/{w.Executor}")).StatusCode);
            // Step 2 was created by the executor; the admin deletes it as secretary.
            Assert.Equal(HttpStatusCode.OK, (await c.DeleteAsync($"/api/InvoiceDetail/{step2}/{AdminGUID}")).StatusCode);
            var step1 = (await StepsAsync(w, invoice))[0].GetProperty("guid").GetString();
            // Step 1 is now the only step. Its creator deletes it, and the invoice goes with it,
            // so no steps remain.
            Assert.Equal(HttpStatusCode.OK, (await w.As(w.Contractor).DeleteAsync($"/api/InvoiceDetail/{step1}/{w.Contractor}")).StatusCode);
            Assert.Empty(await StepsAsync(w, invoice));
            Assert.Equal(HttpStatusCode.BadRequest, (await c.DeleteAsync($"/api/InvoiceDetail/{Guid.Empty}/{AdminGUID}")).StatusCode);
        }

        [Fact]
        public async Task InvoiceDetail_SaveAllStep_fills_the_dated_steps_and_drops_the_empty_ones()
        {
            var w = await WorldAsync();
            var invoice = await InvoiceAsync(w, w.Contractor, w.Name + " bulk");
            var day = DateTime.Today.AddDays(-10);
            // The body comes from the eight empty steps. Titles 1 to 3 get letter date day+4t and
            // amount 100t (day+4/100, day+8/200, day+12/300). The rest stay null.
            var body = (await StepsAsync(w, invoice)).Select(s =>
            {
                var t = s.GetProperty("invoiceTitleID").GetInt32();
                return new
                {
                    GUID = s.GetProperty("guid").GetString(), InvoiceTitleID = t, LetterNO = "S" + t,
                    LetterDate = t <= 3 ? day.AddDays(t * 4) : (DateTime?)null, Amount = t <= 3 ? 100m * t : (decimal?)null, ConvertAmount = 1m, CurrencyID = 1
                };
            });
            // Sent by the admin in one call.
            Assert.Equal(HttpStatusCode.OK, (await w.Client.PostAsJsonAsync("/api/InvoiceDetail/SaveAllStep", body)).StatusCode);
            var steps = await StepsAsync(w, invoice);
            // Only the three dated steps remain; the five with null dates are dropped.
            Assert.Equal(new[] { 1, 2, 3 }, steps.Select(s => s.GetProperty("invoiceTitleID").GetInt32()));
            Assert.Equal(300m, steps[2].GetProperty("amount").GetDecimal());
            var row = (await InvoiceGrid(w, new { UserGUID = AdminGUID, isClosed = false, ProjectName = w.Name })).GetProperty("payload").EnumerateArray().Single(i => i.GetProperty("guid").GetString() == invoice);
            // From step 1 at day+4 to step 3 at day+12 is 8 days. Step 2 comes 4 days after step
            // 1, inside the wait of 7, so it has no delay.
            Assert.Equal(8, row.GetProperty("totalProcessDay").GetInt32());
            Assert.Equal(0, row.GetProperty("level2DelayDay").GetInt32());
        }

        [Fact]
        public async Task CheckService_Get2_builds_the_drilling_plan_rows_of_the_fixed_project_and_CalcTimeBehind_changes_nothing_here()
        {
            var w = await WorldAsync();
            var c = w.Client;
            // A client with no login, used to show that Get2 needs a signed-in caller.
            var anonymous = _factory.CreateClient();
            var name = w.Name + " drilling";
            // A new project with the same report period type as the World's project and the same
            // issue user type.
            var project = await ProjectAsync(c, name, (await Json(await c.GetAsync($"/api/Project/{w.Project}"))).GetProperty("reportPeriodTypeID").GetInt32(), 3);
            // no endpoint chooses a project's GUID (POST /api/Project makes a new one, PUT keeps it): give this one the GUID Get2 names
            using (var db = new NpgsqlConnection(_factory.Connection))
            {
                // Rewrites the new project's GUID straight in the database, then uses that GUID
                // for every call that follows.
                db.Open();
                new NpgsqlCommand($"UPDATE public.\"Project\" SET \"ProjectGuid\" = '{FixedDrillingGUID}' WHERE \"ProjectGuid\" = '{project}'", db).ExecuteNonQuery();
            }
            project = FixedDrillingGUID;
            // Wells need a well type, and both share this one.
            var wellType = await PostId(c, "/api/WellType", new { Name = w.Name + " producer" });
            await PostId(c, "/api/WorkPackage", new { ProjectGUID = project, WorkPackageNo = "D1", Name = "Drilling", WorkPackageTypeID = w.WorkPackageType, WpDisabled = false });
            var wp = (await Json(await c.GetAsync($"/api/WorkPackage/GetAllWorkPackageByProjectGUID/{project}/false"))).GetProperty("allWorkPackage")[0].GetProperty("guid").GetString();
            // Two wells from 0 to 3000 depth; their IDs from the POSTs are used in the drill plans
            // and in the expected sum.
            var wells = new int[2];
            for (int i = 0; i < 2; i++)
                wells[i] = await PostId(c, "/api/Well", new { WorkPackageGUID = wp, WellTypeID = wellType, Name = "W-" + (i + 1), WellLocation = "L", MinDepth = 0, MaxDepth = 3000 });
            // The work package baseline and the drill plans are added while the plan is still a
            // draft. Each well gets report numbers 1 to 3 with depth 100·n·wellID, so one well's
            // depths add up to 600·wellID.
            await ActivePlanAsync(c, project, async plan =>
            {
                Assert.Equal(HttpStatusCode.OK, (await c.PostAsJsonAsync("/api/WorkPackageBaseline", new[] { new { WorkPackageGUID = wp, WpBaselineNo = 0, WpPrice = 100, WpBaselineStart = DateTime.Today.AddDays(-30), WpBaselineFinish = DateTime.Today.AddDays(60) } })).StatusCode);
                foreach (var well in wells)
                    await Json(await c.PostAsJsonAsync("/api/WellDrillPlan", new { ProjectReplanGUID = plan, WellDrillPlans = new[] { 1, 2, 3 }.Select(n => new { WellID = well, ReportNO = n, DrilledDepth = 100m * n * well }) }));
            });

            // The anonymous client gets 401; the admin's client gets the endpoint's fixed text.
            Assert.Equal(HttpStatusCode.Unauthorized, (await anonymous.GetAsync("/checkservice/Get2")).StatusCode);
            Assert.Equal("hello NONO", await c.GetStringAsync("/checkservice/Get2"));
            Assert.Equal("hello NONO", await c.GetStringAsync("/checkservice/Get2")); // rebuilds, does not add twice
            using (var db = new NpgsqlConnection(_factory.Connection))
            {
                db.Open();
                // Counts the rows for this project with UserTypeVersion -1. Two wells times three
                // reports gives 6, the depth sum is 600 times the sum of the two well IDs, and the
                // highest period number is 3. A second call to Get2 leaves these counts unchanged.
                var rows = new NpgsqlCommand($"SELECT count(*), sum(\"PlanDepth\"), max(\"PlanWellPeriodNumber\") FROM dwh.\"WellDrillingProgess\" d JOIN public.\"Project\" p ON p.\"ProjectID\" = d.\"ProjectID\" WHERE p.\"ProjectGuid\" = '{FixedDrillingGUID}' AND d.\"UserTypeVersion\" = -1", db).ExecuteReader();
                rows.Read();
                Assert.Equal(6L, rows.GetInt64(0));
                Assert.Equal(600m * (wells[0] + wells[1]), rows.GetDecimal(1));
                Assert.Equal(3, rows.GetInt32(2));
            }

            // its T-SQL runs on SQL Server only: on the stand-in SQLCommandHelper's catch ends it without effect
            await Json(await c.PostAsJsonAsync("/api/ProjectReplan", new { ProjectGUID = w.Project, UserGUID = AdminGUID, Name = "Plan 2", StartDate = DateTime.Today.AddDays(-30), EndDate = DateTime.Today.AddDays(90), isDraft = true, isActive = false }));
            // A second draft plan for the World's project is posted before the call. Afterwards
            // ProjectPeriodPlanProgress holds no rows at all; the count covers every project, not
            // just this one.
            Assert.Equal("hello NONO", await c.GetStringAsync("/checkservice/CalcTimeBehind"));
            using (var db = new NpgsqlConnection(_factory.Connection))
            {
                db.Open();
                Assert.Equal(0L, (long)new NpgsqlCommand("SELECT count(*) FROM dwh.\"ProjectPeriodPlanProgress\"", db).ExecuteScalar());
            }
        }
    }
}
