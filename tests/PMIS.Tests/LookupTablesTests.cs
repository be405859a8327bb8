/*
 * Drives the lookup-table HTTP endpoints end to end through a logged-in client from the injected
 * factory. One theory runs each table through create, filtered list, combo list, get, update and
 * delete. Each case supplies the route, the name property, any extra required body fields, and the
 * keys its list response uses for rows and total. Separate facts check paging, sort order, joined
 * owner and type names on Rig rows, and refused writes. Every test tags its rows with a fresh
 * random prefix and filters on it, so counts do not depend on rows other tests leave behind. The
 * helpers post creates that must return an id and send list requests whose parameters travel in
 * headers.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace PMIS.Tests
{
    // The 33 standard lookup tables: list (filter + paging headers, total in the body),
    // GetForCombo, get, create, update, delete. Each controller names its list envelope differently.
    [Collection("api")]
    public class LookupTablesTests
    {
        private readonly PmisFactory _factory;
        public LookupTablesTests(PmisFactory factory) { _factory = factory; }

        /// <summary>
        /// Only used to build the expected stored name; the test itself always sends names without
        /// this character.
        /// </summary>
        const string Rle = "\u202B"; // Area, PreStartMilestone, WellDrillingStauts and WellType prefix the Name on POST

        /// <summary>
        /// The extra body is parsed and then mutated within a run, so each case only lists the
        /// fields its controller needs beyond the name. The list key and total key are the
        /// camelCase JSON property names of that controller's list envelope.
        /// </summary>
        [Theory]
        //          route                 name field        extra body                                        list key            total key          prefixed
        [InlineData("Area", "Name", "{}", "data", "totalCount", true)]
        [InlineData("Casing", "CasingDiameter", "{}", "data", "totalCount", false)]
        [InlineData("Contractor", "Name", "{}", "data", "totalCount", false)]
        [InlineData("CriticalTaskType", "Name", "{}", "data", "totalCount", false)]
        [InlineData("Currency", "Name", "{\"ToRial\":420000}", "data", "totalCount", false)]
        [InlineData("ExecutorNOC", "Name", "{}", "data", "total", false)]
        [InlineData("Hole", "HoleDiameter", "{}", "data", "totalCount", false)]
        [InlineData("IssueCategory", "Name", "{\"RowOrder\":1}", "data", "total", false)]
        [InlineData("IssuePriority", "Name", "{}", "array", "count", false)]
        [InlineData("IssueStatus", "Name", "{}", "array", "count", false)]
        [InlineData("IssueType", "Name", "{}", "data", "totalCount", false)]
        [InlineData("MCCompany", "Name", "{}", "data", "total", false)]
        [InlineData("OrderType", "Name", "{}", "lst", "count", false)]
        [InlineData("PaymentType", "Name", "{}", "lst", "count", false)]
        [InlineData("PreStartMilestone", "Name", "{}", "preStartMilestone", "totalCount", true)]
        [InlineData("ProblemStatus", "Name", "{}", "problemStatus", "totalCount", false)]
        [InlineData("ProblemType", "Name", "{}", "data", "totalCount", false)]
        [InlineData("ProductComponent", "Name", "{\"ProductComponentNo\":\"1\"}", "data", "totalCount", false)]
        [InlineData("ProjectContractType", "Name", "{}", "data", "totalCount", false)]
        [InlineData("ProjectType", "Name", "{}", "data", "totalCount", false)]
        [InlineData("RBS", "Name", "{\"RBSNo\":\"1\"}", "data", "totalItemsCount", false)]
        [InlineData("ReportPeriodType", "Name", "{\"DayCount\":7,\"isPersian\":true}", "data", "totalItemsCount", false)]
        [InlineData("Rig", "Name", "{\"HorsePower\":\"2000\"}", "data", "totalCount", false)]
        [InlineData("RigOwner", "Name", "{}", "data", "totalCount", false)]
        [InlineData("RigType", "Name", "{}", "data", "totalCount", false)]
        [InlineData("RiskConsequence", "Name", "{\"RiskConsequenceValue\":1.5}", "riskConsequences", "count", false)]
        [InlineData("RiskProbablity", "Name", "{\"RiskProbablityValue\":2}", "riskProbablities", "count", false)]
        [InlineData("RiskStatus", "Name", "{}", "items", "totalCount", false)]
        [InlineData("RiskType", "Name", "{}", "items", "totalCount", false)]
        [InlineData("Section", "Name", "{}", "allSection", "totalCount", false)]
        [InlineData("SolutionStatus", "Name", "{}", "data", "totalCount", false)]
        [InlineData("WellDrillingStauts", "Name", "{\"WellDrillingStatusCategoryID\":1,\"RowOrder\":1}", "data", "totalCount", true)]
        [InlineData("WellType", "Name", "{}", "allWellType", "totalCount", true)]
        public async Task Lookup_table_round_trip(string route, string nameField, string extra, string listKey, string totalKey, bool prefixed)
        {
            var (client, _) = await _factory.LoginAsync();
            // Responses are read in camelCase while request bodies keep the Pascal name, e.g.
            // "CasingDiameter" is sent but "casingDiameter" is read back.
            var field = char.ToLowerInvariant(nameField[0]) + nameField.Substring(1);
            // "lk" plus the first 8 hex digits of a hyphen-free GUID gives a 10-character tag that
            // later filters and Contains checks match only this run's rows.
            var tag = "lk" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // AsObject throws unless the text is a JSON object, which every inline case provides
            // as "{...}".
            var body = JsonNode.Parse(extra).AsObject();
            // A Rig needs existing owner and type ids; the last test shows the server refuses
            // unknown ones.
            if (route == "Rig")
            {
                body["RigOwnerID"] = await CreateAsync(client, "RigOwner", new { Name = tag + "owner" });
                body["RigTypeID"] = await CreateAsync(client, "RigType", new { Name = tag + "type" });
            }
            var stored = prefixed ? Rle + tag : tag;

            // The same body object is reused for both creates, so both rows carry identical extra
            // fields and differ only in the name suffix.
            body[nameField] = tag + "a";
            var first = await CreateAsync(client, route, body);
            body[nameField] = tag + "b";
            var second = await CreateAsync(client, route, body);

            // Filtering on the bare tag still has to find prefixed names, so for prefixed tables
            // the filter cannot be a match anchored at the first character.
            var list = await ListAsync(client, route, tag);
            Assert.Equal(2, list.GetProperty(totalKey).GetInt32());
            // The names are sorted here with ordinal comparison, so the check does not depend on
            // the server's row order; the shared prefix leaves "a" before "b".
            Assert.Equal(new[] { stored + "a", stored + "b" }, list.GetProperty(listKey).EnumerateArray().Select(x => x.GetProperty(field).GetString()).OrderBy(n => n, StringComparer.Ordinal));

            var combo = await client.GetFromJsonAsync<JsonElement>($"/api/{route}/GetForCombo");
            // GetForCombo takes no filter and returns every row, so only names containing the tag
            // are counted; Contains also ignores the prefix character.
            Assert.Equal(2, combo.EnumerateArray().Count(x => x.GetProperty(field).GetString().Contains(tag)));

            var one = await client.GetFromJsonAsync<JsonElement>($"/api/{route}/{first}");
            Assert.Equal(first, one.GetProperty("id").GetInt32());
            Assert.Equal(stored + "a", one.GetProperty(field).GetString());

            // PUT maps the body as sent (Currency's PUT takes a PaymentType body: ID and Name), without the POST's prefix.
            body["ID"] = first;
            // Reads back the stored name for the second time after PUT below; the expected value
            // carries no prefix even for prefixed tables.
            body[nameField] = tag + "c";
            var put = await client.PutAsync($"/api/{route}/{first}", Json(body));
            Assert.Equal(HttpStatusCode.OK, put.StatusCode);
            // A successful PUT answers with the updated row's id as its body.
            Assert.Equal(first, await put.Content.ReadFromJsonAsync<int>());
            Assert.Equal(tag + "c", (await client.GetFromJsonAsync<JsonElement>($"/api/{route}/{first}")).GetProperty(field).GetString());

            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/{route}/{first}")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/{route}/{second}")).StatusCode);
            // The filtered total drops to 0 only if both deletes removed their rows rather than
            // just answering 200.
            Assert.Equal(0, (await ListAsync(client, route, tag)).GetProperty(totalKey).GetInt32());
        }

        [Fact]
        public async Task List_filters_on_Name_pages_with_pageSize_and_TakeIndex_and_counts_every_match()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = "pg" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Rows are inserted out of order, so the a–e order expected later comes from the
            // server sorting by name, not from insertion order.
            foreach (var letter in new[] { "e", "c", "a", "d", "b" })
            {
                await CreateAsync(client, "Contractor", new { Name = tag + letter });
            }
            // For tag "pg1234abcd" this makes "other1234abcd", which does not contain the tag, so
            // filtered lists must leave it out.
            await CreateAsync(client, "Contractor", new { Name = "other" + tag.Substring(2) });

            // TakeIndex acts as a row offset: with pageSize 2, index 2 skips a and b and returns c
            // and d, and index 4 returns only e.
            var page = await ListAsync(client, "Contractor", tag, pageSize: 2, takeIndex: 2);
            // The total counts all 5 matches, not just the 2 rows on the page.
            Assert.Equal(5, page.GetProperty("totalCount").GetInt32());
            Assert.Equal(new[] { tag + "c", tag + "d" }, Names(page));

            var last = await ListAsync(client, "Contractor", tag, pageSize: 2, takeIndex: 4);
            Assert.Equal(new[] { tag + "e" }, Names(last));

            // pageSize 0 and TakeIndex 0 (the helper's defaults) return every match.
            var all = await ListAsync(client, "Contractor", tag);
            Assert.Equal(5, all.GetProperty("totalCount").GetInt32());
            Assert.Equal(new[] { "a", "b", "c", "d", "e" }.Select(l => tag + l), Names(all));

            // filter "null" is no filter: the total counts the other rows too
            var unfiltered = await ListAsync(client, "Contractor", "null");
            // At least 6 because the five tagged rows and the "other" row all count, plus whatever
            // earlier tests left.
            Assert.True(unfiltered.GetProperty("totalCount").GetInt32() >= 6);
            Assert.Contains("other" + tag.Substring(2), Names(unfiltered));
        }

        [Fact]
        public async Task Casing_list_sorts_by_CasingDiameter_in_the_order_asked()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = "cs" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Inserted as 2, 3, 1 so neither sort order matches insertion order.
            foreach (var d in new[] { "2", "3", "1" })
            {
                await CreateAsync(client, "Casing", new { CasingDiameter = tag + d });
            }
            var asc = await ListAsync(client, "Casing", tag, sortColumnName: "CasingDiameter", sortOrder: "asc");
            Assert.Equal(new[] { "1", "2", "3" }.Select(d => tag + d), asc.GetProperty("data").EnumerateArray().Select(x => x.GetProperty("casingDiameter").GetString()));
            var desc = await ListAsync(client, "Casing", tag, sortColumnName: "CasingDiameter", sortOrder: "desc");
            Assert.Equal(new[] { "3", "2", "1" }.Select(d => tag + d), desc.GetProperty("data").EnumerateArray().Select(x => x.GetProperty("casingDiameter").GetString()));
        }

        [Fact]
        public async Task Rig_list_names_its_owner_and_type_and_writes_that_fail_are_refused()
        {
            var (client, _) = await _factory.LoginAsync();
            var tag = "rg" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var owner = await CreateAsync(client, "RigOwner", new { Name = tag + "owner" });
            var type = await CreateAsync(client, "RigType", new { Name = tag + "type" });
            await CreateAsync(client, "Rig", new { Name = tag + "rig", HorsePower = "1500", RigOwnerID = owner, RigTypeID = type });

            // Single fails unless exactly one Rig row contains this run's tag.
            var rig = (await ListAsync(client, "Rig", tag)).GetProperty("data").EnumerateArray().Single();
            Assert.Equal(tag + "owner", rig.GetProperty("rigOwnerName").GetString());
            Assert.Equal(tag + "type", rig.GetProperty("rigTypeName").GetString());

            // a row the database refuses (unknown RigOwner / WellDrillingStatusCategory) saves nothing: Complete gives 0 -> 400
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsync("/api/Rig", Json(new { Name = tag + "x", RigOwnerID = 999999, RigTypeID = type }))).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsync("/api/WellDrillingStauts", Json(new { Name = tag + "x", WellDrillingStatusCategoryID = 999999 }))).StatusCode);
            // an empty or unreadable body fails ModelState; ID 0 is refused on delete
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PostAsync("/api/Area", new StringContent("", Encoding.UTF8, "application/json"))).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PutAsync($"/api/RigType/{type}", new StringContent("{\"Name\":", Encoding.UTF8, "application/json"))).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await client.DeleteAsync("/api/RigType/0")).StatusCode);
            // The "x" name is unique to this run, so a total of 0 shows the refused Rig post
            // stored nothing.
            Assert.Equal(0, (await ListAsync(client, "Rig", tag + "x")).GetProperty("totalCount").GetInt32());
        }

        /// <summary>
        /// JsonNode bodies are written as they stand; other objects go through JsonSerializer with
        /// default options, which keeps Pascal property names such as "Name".
        /// </summary>
        private static StringContent Json(object body) => new StringContent(body is JsonNode node ? node.ToJsonString() : JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");

        /// <summary>
        /// Reads "data" rows and their "name" field, so it only fits envelopes shaped like
        /// Contractor's.
        /// </summary>
        private static string[] Names(JsonElement list) => list.GetProperty("data").EnumerateArray().Select(x => x.GetProperty("name").GetString()).ToArray();

        /// <summary>
        /// Fails the test on any status other than 200; otherwise the response body is read as the
        /// new row's int id.
        /// </summary>
        private static async Task<int> CreateAsync(HttpClient client, string route, object body)
        {
            var response = await client.PostAsync("/api/" + route, Json(body));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return await response.Content.ReadFromJsonAsync<int>();
        }

        /// <summary>
        /// The list endpoint takes its parameters from request headers rather than the query
        /// string; pageSize and TakeIndex are always sent, 0 when not given.
        /// </summary>
        private static async Task<JsonElement> ListAsync(HttpClient client, string route, string filter, int pageSize = 0, int takeIndex = 0, string sortColumnName = null, string sortOrder = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, "/api/" + route);
            request.Headers.Add("filter", filter);
            request.Headers.Add("pageSize", pageSize.ToString());
            request.Headers.Add("TakeIndex", takeIndex.ToString());
            // Sort headers are sent only when a column is named, so other list calls use the
            // server's default order.
            if (sortColumnName != null)
            {
                request.Headers.Add("sortColumnName", sortColumnName);
                request.Headers.Add("sortOrder", sortOrder);
            }
            var response = await client.SendAsync(request);
            // The envelope is returned as a raw JsonElement because each controller names its row
            // and total properties differently.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return await response.Content.ReadFromJsonAsync<JsonElement>();
        }
    }
}
