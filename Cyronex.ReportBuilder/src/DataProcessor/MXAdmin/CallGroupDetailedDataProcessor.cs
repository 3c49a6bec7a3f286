/*
 * Rebuilds the "data" table of call legs into rows that carry a direction. First it collects
 * copies of the master rows (IsMaster = 1), giving each a Number: the calling party for inbound
 * and the called party for outbound. It then scans every row of the table with the same
 * NotableCallID. A leg whose calling or called party equals that Number is copied as Inbound or
 * Outbound with a composite InternalCallID. The copies become the table's new contents. The date
 * and time bounds read by the constructor are not used in ProcessTable.
 */
using System;
using System.Data;
using System.Linq;

using MXreport.Types;
using MXreport.Types.CustomReportParameter;

using Cyronex.ReportBuilder.Utils;

namespace Cyronex.ReportBuilder.DataProcessor.MXAdmin
{
  public class CallGroupDetailedDataProcessor : IDataProcessor
  {
    public const string DataTableName = "data";
    DateTime startDate;
    DateTime endDate;

    TimeSpan startTime;
    TimeSpan endTime;

    public CallGroupDetailedDataProcessor(ParameterCollection parameters)
    {
      DateSpanParameter dateSpan = (DateSpanParameter)parameters.Parameters["ReportDateSpan"];
      TimeSpanParameter timeSpan = (TimeSpanParameter)parameters.Parameters["ReportTimeSpan"];

      this.startDate = dateSpan.StartDate.Date;
      this.endDate = dateSpan.EndDate.Date;
      this.startTime = new TimeSpan(timeSpan.StartTime.Hour, timeSpan.StartTime.Minute, timeSpan.StartTime.Second);
      this.endTime = new TimeSpan(timeSpan.EndTime.Hour, timeSpan.EndTime.Minute, timeSpan.EndTime.Second);
    }

    public bool Process(DataSet dataSet)
    {
      if (!dataSet.Tables.Contains(DataTableName))
      {
        throw new ReportBuilderException("CallGroupDetailedDataProcessor: Cannot locate [data] in data set!");
      }

      DataTable table = dataSet.Tables[DataTableName];
      ProcessTable(table);

      return true;
    }

    private void ProcessTable(DataTable table)
    {
      DataTable masterRows = table.Clone();
      DataTable directionRows = table.Clone();

      // SetField writes into the original table row, and ImportRow then copies it. If a master is
      // both inbound and outbound it yields two copies: the first keeps the inbound values, and
      // the second has Number and the User, AgentName fields overwritten with the outbound values.
      foreach (var row in table.AsEnumerable().Where(t => t.Field<Int64>("IsMaster") == 1))
      {
        bool isIn = row.Field<Int64>("IsInbound") == 1;
        bool isOut = row.Field<Int64>("IsOutbound") == 1;
        if (isIn)
        {
          row.SetField<string>("Number", row.Field<string>("CallingPartyNo"));
          row.SetField<string>("User", row.Field<string>("User2"));
          row.SetField<string>("ACDNameExt", row.Field<string>("ACDNameExt2"));
          row.SetField<string>("AgentName", row.Field<string>("AgentName2"));
          // create the first row for the billable callID table for when it's a inbound call it shows the number as the Calling Number.
          masterRows.ImportRow(row);
        }

        // Unlike the inbound branch, ACDNameExt is not reassigned here, so the copy keeps whatever
        // that field last held on the row.
        if (isOut)
        {
          row.SetField<string>("Number", row.Field<string>("CalledPartyNo"));
          row.SetField<string>("User", row.Field<string>("User1"));
          row.SetField<string>("AgentName", row.Field<string>("AgentName1"));
          //Here we create the second row for when it's an outbound call, show the first entry table for when it's a outbound call it shows the number as the Called Number.
          masterRows.ImportRow(row);
        }
      }
      // Runs after every master copy exists, because matching needs each master's Number. It
      // compares each master against every row, so the cost is masters times rows. A leg that
      // matches both checks, or several masters, is imported more than once.
      foreach (DataRow masterRow in masterRows.Rows)
      {
        foreach (DataRow legRow in table.Rows)
        {
          if (legRow.Field<Int64>("NotableCallID") == masterRow.Field<Int64>("NotableCallID"))
          {
            if (legRow.Field<string>("CallingPartyNo") == masterRow.Field<string>("Number"))
            {
              legRow.SetField<string>("direction", "Inbound");
              // For example, BillableCallID 42 with calling party "1001" gives "421001Inbound".
              // ACDNameExt and AgentName come from the master row, not from the leg.
              legRow.SetField<string>("InternalCallID", legRow.Field<Int64>("BillableCallID").ToString() + legRow.Field<string>("CallingPartyNo") + "Inbound");
              legRow.SetField<string>("Number", legRow.Field<string>("CallingPartyNo"));
              legRow.SetField<string>("User", legRow.Field<string>("User2"));
              legRow.SetField<string>("ACDNameExt", masterRow.Field<string>("ACDNameExt2"));
              legRow.SetField<string>("AgentName", masterRow.Field<string>("AgentName2"));
              directionRows.ImportRow(legRow);
            }
            if (legRow.Field<string>("CalledPartyNo") == masterRow.Field<string>("Number"))
            {
              legRow.SetField<string>("direction", "Outbound");
              legRow.SetField<string>("InternalCallID", legRow.Field<Int64>("BillableCallID").ToString() + legRow.Field<string>("CalledPartyNo") + "Outbound");
              legRow.SetField<string>("Number", legRow.Field<string>("CalledPartyNo"));
              legRow.SetField<string>("User", legRow.Field<string>("User1"));
              legRow.SetField<string>("ACDNameExt", masterRow.Field<string>("ACDNameExt1"));
              legRow.SetField<string>("AgentName", masterRow.Field<string>("AgentName1"));
              directionRows.ImportRow(legRow);
            }

          }
        }
      }
      // directionRows holds only matched legs, so rows that match no master do not appear in it.
      SqlUtils.CopyDataTable(directionRows, table);
      SqlUtils.SaveTableForDebug(table, "table1", "");
    }
  }
}
