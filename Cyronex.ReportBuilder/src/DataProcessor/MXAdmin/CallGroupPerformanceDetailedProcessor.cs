/*
 * Turns the "data" table of a call-group performance report into per-day totals. The constructor
 * reads the report's date range and daily time window. Process checks that the table exists and
 * hands it to ProcessTable. ProcessTable slices the rows with SqlUtils.MakeTimeSlices, then
 * CalculateValues fills the duration column for each stat type, then GroupDataTable folds rows
 * that share a key into one summed row. The detailed processor groups by date, ACD, group and
 * agent, and the summary subclass overrides only GroupDataTable to leave the agent out of the key.
 * Both pass the grouped rows and the original table to SqlUtils.CopyDataTable.
 */
using MXreport.Types;
using MXreport.Types.CustomReportParameter;
using System.Data;
using System;
using System.Linq;

using Cyronex.ReportBuilder.Utils;

namespace Cyronex.ReportBuilder.DataProcessor.MXAdmin
{
  public class CallGroupPerformanceDetailedDataProcessor : IDataProcessor
  {
    public const string DataTableName = "data";
    public const string StartTimeColumnName = "StartTime";
    public const string EndTimeColumnName = "EndTime";
    public const string UniqueDateColumnName = "StartDate";
    /// <summary>
    /// The date bounds hold only the calendar date, and the time-of-day window is kept apart in
    /// startTime and endTime; MakeTimeSlices receives both pairs.
    /// </summary>
    internal DateTime startDate;
    internal DateTime endDate;
    internal TimeSpan startTime;
    internal TimeSpan endTime;

    /// <summary>
    /// Both parameters are cast directly, so a ReportDateSpan or ReportTimeSpan of another type
    /// throws InvalidCastException. The time-of-day values are rebuilt from hour, minute and second
    /// only, so any milliseconds are dropped.
    /// </summary>
    public CallGroupPerformanceDetailedDataProcessor(ParameterCollection parameters)
    {
      var paramDateSpan = (DateSpanParameter)parameters.Parameters["ReportDateSpan"];
      startDate = paramDateSpan.StartDate.Date;
      endDate = paramDateSpan.EndDate.Date;

      var paramTimeSpan = (TimeSpanParameter)parameters.Parameters["ReportTimeSpan"];
      startTime = new TimeSpan(paramTimeSpan.StartTime.Hour, paramTimeSpan.StartTime.Minute, paramTimeSpan.StartTime.Second);
      endTime = new TimeSpan(paramTimeSpan.EndTime.Hour, paramTimeSpan.EndTime.Minute, paramTimeSpan.EndTime.Second);
    }

    /// <summary>
    /// Returns true whenever it returns, and a data set without a table named "data" throws
    /// ReportBuilderException instead.
    /// </summary>
    public virtual bool Process(DataSet dataSet)
    {
      if (!dataSet.Tables.Contains(DataTableName))
      {
        throw new ReportBuilderException("CallGroupPerformanceDataProcessor: Cannot locate [data] in data set!");  
      }
      var table = dataSet.Tables[DataTableName];
      ProcessTable(table);

      return true;
    }

    /// <summary>
    /// Order matters here: CalculateValues reads StartTime and EndTime, and GroupDataTable groups
    /// on StartDate, so both run on the table as MakeTimeSlices leaves it.
    /// </summary>
    internal virtual void ProcessTable(DataTable table)
    {
      SqlUtils.MakeTimeSlices(table, StartTimeColumnName, EndTimeColumnName, UniqueDateColumnName, startDate, endDate, startTime, endTime);
      CalculateValues(table);
      SqlUtils.SaveTableForDebug(table, "table1");
      GroupDataTable(table);
      SqlUtils.SaveTableForDebug(table, "table2");
    }

    internal virtual void CalculateValues(DataTable table)
    {
      foreach (DataRow row in table.Rows)
      {
        // The casts need GroupFlag and StatType to be stored as 64-bit integers. A duration is
        // written only for rows whose GroupFlag is 0, and the other rows keep whatever values the
        // query supplied.
        long groupFlag = (long)row["GroupFlag"];
        if (groupFlag == 0)
        {
          var st = (DateTime)row[StartTimeColumnName];
          var et = (DateTime)row[EndTimeColumnName];
          var duration = et - st;
          // A slice that covers a whole day ends at 23:59:59, so 00:00:00 to 23:59:59 gives 86399
          // seconds. It is rounded up to 86400 so that a whole day is not one second short.
          if (duration == new TimeSpan(23, 59, 59))
          {
            duration = new TimeSpan(24, 0, 0);
          }

          long statType = (long)row["StatType"];
          // StatType picks the one column that receives the duration: 1 is answered, 2 is hold, 3
          // is wrap-up and 4 is not ready. Any other value leaves the row's durations untouched.
          switch (statType)
          {
            case 1: row["AnsweredDuration"] = duration.TotalSeconds; break;
            case 2: row["HoldTimeSecs"] = duration.TotalSeconds; break;
            case 3: row["WrapUpDuration"] = duration.TotalSeconds; break;
            case 4: row["NotReadyTimeSecs"] = duration.TotalSeconds; break;
            default: break;
          }
        }
      }
    }

    /// <summary>
    /// Field&lt;long&gt; cannot return null, so every summed column must be non-null in every row
    /// or the sum throws InvalidCastException. The query is lazy and only runs when the loop below
    /// enumerates it.
    /// </summary>
    internal virtual void GroupDataTable(DataTable table)
    {
      // group and sum records for overlapping periods of time to avoid double counting
      var groupedTable = 
        table.AsEnumerable()
        .GroupBy(
          row => new
          {
            dt = row.Field<DateTime>(UniqueDateColumnName)
            , acd = row.Field<string>("ACDNameExt")
            , gr = row.Field<string>("GroupName")
            , ag = row.Field<string>("AgentName")
          })
        .Select(g => new
        {
          g.Key.dt, g.Key.acd, g.Key.gr, g.Key.ag
          , AnsweredCount = g.Sum(x => x.Field<long>("AnsweredCount"))
          , AnsweredDuration = g.Sum(x => x.Field<long>("AnsweredDuration"))
          , WrapUpDuration = g.Sum(x => x.Field<long>("WrapUpDuration"))
          , HoldCount = g.Sum(x => x.Field<long>("HoldCount"))
          , HoldTimeSecs = g.Sum(x => x.Field<long>("HoldTimeSecs"))
          , NotReadyCount = g.Sum(x => x.Field<long>("NotReadyCount"))
          , NotReadyTimeSecs = g.Sum(x => x.Field<long>("NotReadyTimeSecs"))
        }
      );

      // Clone copies the columns but no rows. Columns outside the key and the sums, such as
      // StartTime, EndTime, GroupFlag and StatType, stay unset in the result rows.
      var resultTable = table.Clone();

      foreach (var group in groupedTable)
      {
        var resultRow = resultTable.NewRow();
        resultRow[UniqueDateColumnName] = group.dt;
        resultRow["ACDNameExt"] = group.acd;
        resultRow["GroupName"] = group.gr;
        resultRow["AgentName"] = group.ag;
        resultRow["AnsweredCount"] = group.AnsweredCount;
        resultRow["AnsweredDuration"] = group.AnsweredDuration;
        resultRow["WrapUpDuration"] = group.WrapUpDuration;
        resultRow["HoldCount"] = group.HoldCount;
        resultRow["HoldTimeSecs"] = group.HoldTimeSecs;
        resultRow["NotReadyCount"] = group.NotReadyCount;
        resultRow["NotReadyTimeSecs"] = group.NotReadyTimeSecs;
        resultTable.Rows.Add(resultRow);
      }

      SqlUtils.CopyDataTable(resultTable, table);
    }
  }

  /// <summary>
  /// Runs the same pipeline as the detailed processor, except that grouping leaves out AgentName.
  /// All agents for one date, ACD and group therefore fold into a single row.
  /// </summary>
  public class CallGroupPerformanceSummaryDataProcessor : CallGroupPerformanceDetailedDataProcessor, IDataProcessor
  {
    public CallGroupPerformanceSummaryDataProcessor(ParameterCollection parameters) : base(parameters) { }

    internal override void GroupDataTable(DataTable table)
    {
      // group and sum records for overlapping periods of time to avoid double counting
      var groupedTable =
        table.AsEnumerable()
        .GroupBy(
          row => new
          {
            dt = row.Field<DateTime>(UniqueDateColumnName)
            , acd = row.Field<string>("ACDNameExt")
            , gr = row.Field<string>("GroupName")
          })
        .Select(g => new
        {
          g.Key.dt, g.Key.acd, g.Key.gr
          , AnsweredCount = g.Sum(x => x.Field<long>("AnsweredCount"))
          , AnsweredDuration = g.Sum(x => x.Field<long>("AnsweredDuration"))
          , WrapUpDuration = g.Sum(x => x.Field<long>("WrapUpDuration"))
          , HoldCount = g.Sum(x => x.Field<long>("HoldCount"))
          , HoldTimeSecs = g.Sum(x => x.Field<long>("HoldTimeSecs"))
          , NotReadyCount = g.Sum(x => x.Field<long>("NotReadyCount"))
          , NotReadyTimeSecs = g.Sum(x => x.Field<long>("NotReadyTimeSecs"))
        }
      );

      var resultTable = table.Clone();

      foreach (var group in groupedTable)
      {
        var resultRow = resultTable.NewRow();
        // AgentName is never written, so it stays unset in the summary rows.
        resultRow[UniqueDateColumnName] = group.dt;
        resultRow["ACDNameExt"] = group.acd;
        resultRow["GroupName"] = group.gr;
        resultRow["AnsweredCount"] = group.AnsweredCount;
        resultRow["AnsweredDuration"] = group.AnsweredDuration;
        resultRow["WrapUpDuration"] = group.WrapUpDuration;
        resultRow["HoldCount"] = group.HoldCount;
        resultRow["HoldTimeSecs"] = group.HoldTimeSecs;
        resultRow["NotReadyCount"] = group.NotReadyCount;
        resultRow["NotReadyTimeSecs"] = group.NotReadyTimeSecs;
        resultTable.Rows.Add(resultRow);
      }

      SqlUtils.CopyDataTable(resultTable, table);
    }
  }
}
