/*
 * Loads the report schema against the test database and checks how element types, categories,
 * queries and call and session twin elements link up. The other tests build templates on the fly,
 * turn them into SQL with the query builders and run that SQL on the test database. The row counts
 * and session ids that come back show which sessions each condition reads. Every test loads the
 * schema itself, and each template file lives only in a temp file that is deleted after parsing.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using MySql.Data.MySqlClient;
using MXreport.TemplateElements;
using MXreport.Types;
using Xunit;

namespace MXreport.Tests
{
  /// <summary>
  /// The report schema (data/db-schema.xml with resources and base templates) and the SQL that
  /// the query builders make of templates, run on the test database.
  /// </summary>
  public class SchemaTests
  {
    static Schema LoadSchema()
    {
      // The report engine types are found by name in the assembly that defines ReportTemplate.
      // Assembly.GetType returns null for a name that is not there. Registration repeats on every
      // call.
      foreach (var t in new[] { (ReportTypeEnum.CDR, "CDR.CDRReportTemplate"), (ReportTypeEnum.ICC, "ICC.ICCReportTemplate") })
        ReportTemplate.RegisterReportType(t.Item1, typeof(ReportTemplate).Assembly.GetType("MXreport.ReportEngines." + t.Item2));
      var conn = new MXConnection
      {
        ConnectionId = "SchemaTests", UseExternalArchive = true, MySqlHost = TestDb.Host, MySqlPort = TestDb.Port,
        MySqlUser = TestDb.User, MySqlPassword = TestDb.Password, MySqlDb = TestDb.Database
      };
      return Schema.GetOrCreate(conn, 170);
    }

    /// <summary>
    /// Writes a template whose group A always holds a relative date clause for yesterday, used as a
    /// parameter. Group B takes the caller's clauses, and extra is placed after the conditions. The
    /// template is prepared with BeforeReportGeneration before it is returned.
    /// </summary>
    static ReportTemplate LoadTemplate(Schema schema, string reportType, string columns, string groupB, string extra = "")
    {
      string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zrt");
      File.WriteAllText(path, $@"<Template ReportType=""{reportType}"" ReportViews=""Summary"" UseDefaultPageSettings=""true"" Title="""">
  <Columns>{columns}</Columns>
  <Conditions>
    <Group Name=""A"" LogicalOperator=""loNone""><Clauses>
      <Clause LogicalOperator=""loNone"" UseAsParameter=""true"" Element=""GLOBAL_DATE_SPAN"" Operator=""relativeDate""><Values><Value>Yesterday</Value></Values></Clause>
    </Clauses><ChildGroups /></Group>
    <Group Name=""B"" LogicalOperator=""loNone""><Clauses>{groupB}</Clauses><ChildGroups /></Group>
  </Conditions>{extra}
</Template>");
      // The temp file is deleted whether parsing succeeds or throws; the returned template only
      // uses what it read.
      try
      {
        var template = ReportTemplate.CreateFromFile(path, schema);
        template.BeforeReportGeneration();
        return template;
      }
      finally
      {
        File.Delete(path);
      }
    }

    static DataTable Run(string sql)
    {
      var table = new DataTable();
      // The adapter opens and closes its own connection, so every query runs on a fresh
      // connection.
      using (var adapter = new MySqlDataAdapter(sql, TestDb.ConnectionString))
        adapter.Fill(table);
      return table;
    }

    /// <summary>
    /// Convert.ToInt64 accepts whatever integer type the driver returns for the column.
    /// </summary>
    static long[] Ids(DataTable t, string column) => t.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r[column])).ToArray();

    /// <summary>
    /// A oneOf clause on the agent element, carrying both the id 102 and its display name as
    /// values.
    /// </summary>
    const string BobOnCall = @"<Clause LogicalOperator=""loNone"" UseAsParameter=""false"" Element=""AGENT"" Operator=""oneOf""><Values><Value>102</Value><Value>Bob Agent</Value></Values></Clause>";

    [Fact]
    public void SchemaLoadsAndLinksTypesQueriesCategoriesAndSessionElements()
    {
      Schema schema = LoadSchema();
      ReportTemplateType cdr = schema.ReportTypes.FindByName("CDR"), icc = schema.ReportTypes.FindByName("ICC");

      // CDR has one query and ICC has four; the ICC tests below index results by this order.
      Assert.Single(cdr.Queries);
      Assert.Equal(4, icc.Queries.Count);
      Element direction = cdr.FindElementByName("DIRECTION"), callDirection = cdr.FindElementByName("CALL_DIRECTION");
      Assert.Equal("direction", direction.Type.Name);
      Assert.Equal("Call", direction.Category.Name);
      // The twin elements point at each other, one from each side.
      Assert.Same(callDirection, direction.CallElement);
      Assert.Same(direction, callDirection.SessionElement);
      Assert.Equal("#field# = 1", direction.Type.Operators.FindByName("Inbound").Sql);
      Assert.Equal("Agent", cdr.FindElementByName("AGENT").DisplayName);
      Assert.Equal("CAD", cdr.FindElementByName("CAD_Account").Category.Name);
      Assert.Equal("GLOBAL_DATE_SPAN", cdr.BaseTemplate.Conditions.GetGlobalDateFrameClause().ElementName);

      // A twin element of a later ICC query takes its type and list from the calls query, and
      // expandable elements get one element per display format.
      Element presenceAgent = icc.Queries[1].Elements.FindByName("AGENT");
      Assert.Equal("reference", presenceAgent.Type.Name);
      Assert.Equal("agent", presenceAgent.AuxiliaryListName);
      Assert.Equal(ElementVisibility.None, presenceAgent.Visibility);
      Assert.NotNull(icc.Queries[0].Elements.FindByName("TIME_SLICES_Month"));
    }

    [Fact]
    public void CdrSqlForColumnsConditionsAndGroupingRunsAndReadsWholeCalls()
    {
      Schema schema = LoadSchema();
      const string columns = @"<Column Name=""AGENT"" Grouped=""true"" /><Column Name=""START_TIME"" /><Column Name=""CALLER"" /><Column Name=""DURATION"" /><Column Name=""CAD_Account"" />";

      // Single also checks that a CDR template yields exactly one SQL query.
      DataTable t = Run(LoadTemplate(schema, "CDR", columns, BobOnCall).BuildSqlQueries().Single());

      // Cradle to grave: every session of the calls Bob took part in, Alice's first leg included.
      Assert.Equal(new long[] { 5001, 5002, 5003, 5006, 5007 }, Ids(t, "SESSIONID"));
      // The value holds fields separated by the '\x01' character, and the second field is the one
      // checked.
      Assert.Equal("Gold customer", ((string)t.Rows[0]["CAD_Account"]).Split('\x01')[1]);
      Assert.Contains("CALLSTATS_ANSWERED", t.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
      // The result carries call statistics columns, while CALLID_1 is not among them.
      Assert.DoesNotContain("CALLID_1", t.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
    }

    [Fact]
    public void CdrExactMatchReadsOnlyTheMatchingSessions()
    {
      Schema schema = LoadSchema();
      string sql = LoadTemplate(schema, "CDR", @"<Column Name=""CALLER"" />", BobOnCall,
        "<SpecFeatures><ExactMatchOnly>true</ExactMatchOnly></SpecFeatures>").BuildSqlQueries().Single();

      // With exact match on, session 5001 drops out: it is the first leg that the whole-call read
      // above includes without the agent taking part.
      Assert.Equal(new long[] { 5002, 5003, 5006, 5007 }, Ids(Run(sql), "SESSIONID"));
    }

    [Fact]
    public void IccConditionAppliesOnlyToTheQueriesThatHoldItsElement()
    {
      Schema schema = LoadSchema();
      // The same clause for the agent with id 101.
      string agentAlice = BobOnCall.Replace("102", "101").Replace("Bob Agent", "Alice Agent");
      string[] sql = LoadTemplate(schema, "ICC", @"<Column Name=""ACD_GROUP"" Grouped=""true"" />", agentAlice).BuildSqlQueries();

      DataTable[] results = sql.Select(Run).ToArray();
      // The first two queries hold the agent element, so only that agent's rows come back.
      Assert.Equal(new long[] { 101 }, Ids(results[0], "SYS_USER_ID").Distinct());
      Assert.Equal(new long[] { 101 }, Ids(results[1], "SYS_USER_ID").Distinct());
      Assert.Equal(3, results[2].Rows.Count);   // queue size has no agent: yesterday's rows of all groups
      // The fourth query also ignores the agent condition, and yesterday's data gives it two rows.
      Assert.Equal(2, results[3].Rows.Count);
      Assert.Contains("GRAND_TOTAL", results[2].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
    }
  }
}
