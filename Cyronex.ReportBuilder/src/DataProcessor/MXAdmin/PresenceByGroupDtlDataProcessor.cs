/*
 * Lists presence intervals for each user in each recipient group from the "icc" table, rather than
 * totals. After SqlUtils.MakeTimeSlices, CalculateValues stores each row's slice length in seconds
 * in Duration. GroupDataTable then merges only rows that match on every one of date, start, end,
 * group, name, duration, presence and logged-out flag, so distinct intervals each keep their own
 * row. A LoginState row is shown as "Logged In", and when its LoggedOut flag is 1 a second row
 * marked "Logged Out" is added, starting at the end of the interval.
 */
using MXreport.Types;
using MXreport.Types.CustomReportParameter;
using System.Data;
using System;
using System.Linq;

using Cyronex.ReportBuilder.Utils;

namespace Cyronex.ReportBuilder.DataProcessor.MXAdmin
{
  public class PresenceByGroupDtlDataProcessor : IDataProcessor
  {
    /// <summary>
    /// This processor reads a table named "icc", while the other processors here read "data".
    /// </summary>
    public const string DataTableName = "icc";
    public const string StartTimeColumnName = "StartTime";
    public const string EndTimeColumnName = "EndTime";
    public const string UniqueDateColumnName = "StartDate";
    public const string DurationColumnName = "Duration";
    internal DateTime startDate;
    internal DateTime endDate;
    internal TimeSpan startTime;
    internal TimeSpan endTime;

    public PresenceByGroupDtlDataProcessor(ParameterCollection parameters)
    {
      var paramDateSpan = (DateSpanParameter)parameters.Parameters["ReportDateSpan"];
      startDate = paramDateSpan.StartDate.Date;
      endDate = paramDateSpan.EndDate.Date;

      var paramTimeSpan = (TimeSpanParameter)parameters.Parameters["ReportTimeSpan"];
      startTime = new TimeSpan(paramTimeSpan.StartTime.Hour, paramTimeSpan.StartTime.Minute, paramTimeSpan.StartTime.Second);
      endTime = new TimeSpan(paramTimeSpan.EndTime.Hour, paramTimeSpan.EndTime.Minute, paramTimeSpan.EndTime.Second);
    }

    /// <summary>
    /// Returns true whenever it returns, and a missing "icc" table throws ReportBuilderException.
    /// </summary>
    public virtual bool Process(DataSet dataSet)
    {
      if (!dataSet.Tables.Contains(DataTableName))
      {
        throw new ReportBuilderException("PresenceByGroupDtlDataProcessor: Cannot locate [icc] in data set!");  
      }
      var table = dataSet.Tables[DataTableName];
      ProcessTable(table);

      return true;
    }

    internal virtual void ProcessTable(DataTable table)
    {
      SqlUtils.MakeTimeSlices(table, StartTimeColumnName, EndTimeColumnName, UniqueDateColumnName, startDate, endDate, startTime, endTime);

      CalculateValues(table);
      GroupDataTable(table);

      SqlUtils.SaveTableForDebug(table, "table1");
    }

    /// <summary>
    /// Every row gets a duration here, with no flag or stat type to check, and the value always
    /// goes to the single Duration column.
    /// </summary>
    internal virtual void CalculateValues(DataTable table)
    {
      foreach (DataRow row in table.Rows)
      {
          var st = (DateTime)row[StartTimeColumnName];
          var et = (DateTime)row[EndTimeColumnName];
          var duration = et - st;
          // A slice from 00:00:00 to 23:59:59, which is 86399 seconds, is stored as 86400.
          if (duration == new TimeSpan(23, 59, 59))
          {
            duration = new TimeSpan(24, 0, 0);
          }

          row[DurationColumnName] = duration.TotalSeconds;
      }
    }

    /// <summary>
    /// The key includes start, end and duration, so grouping folds only exact duplicates.
    /// Field&lt;long&gt; on Duration and LoggedOut needs a non-null value in every row.
    /// </summary>
    internal virtual void GroupDataTable(DataTable table)
    {
      var resultTable = table.Clone();
      var totalDuration = endTime - startTime;
      if (totalDuration == new TimeSpan(23, 59, 59))
      {
        totalDuration = new TimeSpan(24, 0, 0);
      }
      // group and sum records for overlapping periods of time to avoid double counting
      var groupedTable =
        table.AsEnumerable()
        .GroupBy(
          row => new
          {
            dt = row.Field<DateTime>(UniqueDateColumnName)
            , st = row.Field<DateTime>(StartTimeColumnName)
            , endT = row.Field<DateTime>(EndTimeColumnName)
            , gr = row.Field<string>("RECIPIENT_GROUP_NAME")
            , us = row.Field<string>("RECIPIENT_FULLNAME")
            , dur = row.Field<long>(DurationColumnName)
            , prs = row.Field<string>("Presence")
            , lgt = row.Field<long>("LoggedOut")
          })
        .Select(g => new
        {
          g.Key.dt, g.Key.st, g.Key.endT, g.Key.gr, g.Key.us, g.Key.dur, g.Key.prs, g.Key.lgt
          , TotalDuration = totalDuration.TotalSeconds
        }
      );

      // EndTime is not copied into the result rows, so each output row carries only its start
      // time.
      foreach (var group in groupedTable)
      {
        var resultRow = resultTable.NewRow();
        resultRow[UniqueDateColumnName] = group.dt;
        resultRow[StartTimeColumnName] = group.st;
        resultRow["RECIPIENT_GROUP_NAME"] = group.gr;
        resultRow["RECIPIENT_FULLNAME"] = group.us;
        resultRow[DurationColumnName] = group.dur;
        string presence = group.prs;
        if (group.prs == "LoginState")
        {
          presence = "Logged In";
        }
        resultRow["Presence"] = presence;
        resultTable.Rows.Add(resultRow);

        // For example, a LoginState interval from 09:00 to 12:00 with LoggedOut 1 gives a "Logged
        // In" row starting at 09:00 and a "Logged Out" row starting at 12:00, both with a Duration
        // of 10800.
        if (group.lgt == 1 && group.prs == "LoginState")
        {
          var resultRow2 = resultTable.NewRow();
          resultRow2[UniqueDateColumnName] = group.dt;
          resultRow2["RECIPIENT_GROUP_NAME"] = group.gr;
          resultRow2["RECIPIENT_FULLNAME"] = group.us;
          resultRow2[DurationColumnName] = group.dur;
          resultRow2["Presence"] = "Logged Out";
          resultRow2[StartTimeColumnName] = group.endT;
          resultTable.Rows.Add(resultRow2);
        }
      }

      SqlUtils.CopyDataTable(resultTable, table);
    }
  }
}
