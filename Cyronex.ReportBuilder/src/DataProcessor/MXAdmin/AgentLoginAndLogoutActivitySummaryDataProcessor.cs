/*
 * Builds the daily summary of agent logins. It runs the detailed processor first, then merges the
 * rows per group, extension, user, user type and calendar day into one row per day. The merged
 * rows go back under the data set's LoginTable.
 */
using System;
using System.Data;
using System.Linq;
using MXreport.Types.CustomReportParameter;
using Cyronex.ReportBuilder.Utils;

namespace Cyronex.ReportBuilder.DataProcessor.MXAdmin
{
  class AgentLoginAndLogoutActivitySummaryDataProcessor : IDataProcessor
  {
    private ParameterCollection parameters;

    public AgentLoginAndLogoutActivitySummaryDataProcessor(ParameterCollection pc)
    {
      this.parameters = pc;
    }

    public bool Process(DataSet dataSet)
    {
      AgentLoginAndLogoutActivityDetailedDataProcessor detailDP = new AgentLoginAndLogoutActivityDetailedDataProcessor(parameters);

      // The detailed processor either returns true or throws, so this early return is not reached
      // with its current code.
      if(!detailDP.Process(dataSet))
      {
        return false;
      }

      DataTable table = dataSet.Tables[AgentLoginAndLogoutActivityDetailedDataProcessor.LoginTableName];
      GroupDataTable(table);

      return true;
    }

    private void GroupDataTable(DataTable table)
    {
      // The day key comes from the start time only. For example, two rows on one day, 09:00–10:00
      // (3600) and 13:00–14:00 (3600), become one row from 09:00 to 14:00 with 7200 seconds.
      // LoginDuration must read as Int64 here.
      var groups = from row in table.AsEnumerable()
                   group row by
               new
               {
                 gn = row.Field<string>("GroupName"),
                 ge = row.Field<string>("GroupExtension"),
                 un = row.Field<string>("UserName"),
                 ut = row.Field<string>("UserType"),
                 ls = row.Field<DateTime>("LoginStartTime").Date
               } into g
                   select new
                   {
                     GroupName = g.Key.gn,
                     GroupExtension = g.Key.ge,
                     UserName = g.Key.un,
                     UserType = g.Key.ut,
                     LoginStartTime = g.Min(x => x.Field<DateTime>("LoginStartTime")),
                     LoginEndTime = g.Max(x => x.Field<DateTime>("LoginEndTime")),
                     LoginDuration = g.Sum(x => x.Field<Int64>("LoginDuration"))
                   };

      // Clone copies the columns without any rows, so newTable has the schema of LoginTable and
      // holds only the merged rows.
      DataTable newTable = table.Clone();
      foreach (var group in groups)
      {
        DataRow row = newTable.NewRow();
        row["GroupName"] = group.GroupName;
        row["GroupExtension"] = group.GroupExtension;
        row["UserName"] = group.UserName;
        row["UserType"] = group.UserType;
        row["LoginStartTime"] = group.LoginStartTime;
        row["LoginEndTime"] = group.LoginEndTime;
        row["LoginDuration"] = group.LoginDuration;

        newTable.Rows.Add(row);
      }

      SqlUtils.CopyDataTable(newTable, table);
    }
  }
}
