/*
 * Builds per-day presence totals for each user in each group from the "data" table. The
 * constructor reads the report's date range and daily time window. Process checks that the table
 * exists and runs ProcessTable, which slices the rows through SqlUtils.MakeTimeSlices and writes
 * each flagged slice's seconds into the column for its stat type. It then groups the rows by date,
 * group and user. Offline time is the part of the daily window that the four summed states leave
 * uncovered.
 */
using MXreport.Types;
using MXreport.Types.CustomReportParameter;
using System.Data;
using System;
using System.Linq;

using Cyronex.ReportBuilder.Utils;

namespace Cyronex.ReportBuilder.DataProcessor.MXAdmin
{
  public class PresenceByGroupDataProcessor : IDataProcessor
  {
    public const string DataTableName = "data";
    public const string StartTimeColumnName = "StartTime";
    public const string EndTimeColumnName = "EndTime";
    public const string UniqueDateColumnName = "StartDate";
    internal DateTime startDate;
    internal DateTime endDate;
    internal TimeSpan startTime;
    internal TimeSpan endTime;

    /// <summary>
    /// The parameters are cast directly, so a parameter of the wrong type throws
    /// InvalidCastException, and any milliseconds in the time window are dropped.
    /// </summary>
    public PresenceByGroupDataProcessor(ParameterCollection parameters)
    {
      var paramDateSpan = (DateSpanParameter)parameters.Parameters["ReportDateSpan"];
      startDate = paramDateSpan.StartDate.Date;
      endDate = paramDateSpan.EndDate.Date;

      var paramTimeSpan = (TimeSpanParameter)parameters.Parameters["ReportTimeSpan"];
      startTime = new TimeSpan(paramTimeSpan.StartTime.Hour, paramTimeSpan.StartTime.Minute, paramTimeSpan.StartTime.Second);
      endTime = new TimeSpan(paramTimeSpan.EndTime.Hour, paramTimeSpan.EndTime.Minute, paramTimeSpan.EndTime.Second);
    }

    /// <summary>
    /// Returns true whenever it returns, and a missing "data" table throws ReportBuilderException.
    /// </summary>
    public virtual bool Process(DataSet dataSet)
    {
      if (!dataSet.Tables.Contains(DataTableName))
      {
        throw new ReportBuilderException("PresenceByGroupDataProcessor: Cannot locate [data] in data set!");  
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

      // This runs after grouping, so it receives the folded rows and not the raw slices.
      SqlUtils.SaveTableForDebug(table, "table1");
    }

    internal virtual void CalculateValues(DataTable table)
    {
      foreach (DataRow row in table.Rows)
      {
        // A computed duration is written only for rows whose IsSplittingRequired is 1. The cast
        // needs the value stored as a 64-bit integer.
        long isSplittingRequired = (long)row["IsSplittingRequired"];
        if (isSplittingRequired == 1)
        {
          var st = (DateTime)row[StartTimeColumnName];
          var et = (DateTime)row[EndTimeColumnName];
          var duration = et - st;
          // A full-day slice of 23:59:59, which is 86399 seconds, is rounded up to 86400.
          if (duration == new TimeSpan(23, 59, 59))
          {
            duration = new TimeSpan(24, 0, 0);
          }

          long statType = (long)row["StatType"];
          // StatType 1 is available, 2 is not available, 8 is wrap-up and 9 is active. Any other
          // value writes nothing.
          switch (statType)
          {         
            case 1: row["AvailableDuration"] = duration.TotalSeconds; break;
            case 2: row["NotAvailableDuration"] = duration.TotalSeconds; break;
            case 8: row["WrapUpDuration"] = duration.TotalSeconds; break;
            case 9: row["ActiveDuration"] = duration.TotalSeconds; break;
            default: break;
          }
        }
      }
    }

    internal virtual void GroupDataTable(DataTable table)
    {
      // Clone copies the columns only, so StartTime, EndTime, StatType and the other columns
      // outside the key stay unset in the result rows.
      var resultTable = table.Clone();
      // The window is the same for every group and does not vary by row: a window of 08:00 to
      // 17:00 gives 32400 seconds. A window of 00:00:00 to 23:59:59 is treated as the full 86400.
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
            , gr = row.Field<string>("GroupName")
            , us = row.Field<string>("UserName")
          })
        .Select(g => new
        {
          g.Key.dt, g.Key.gr, g.Key.us
          , TotalDuration = totalDuration.TotalSeconds
          , ActiveDuration = g.Sum(x => x.Field<long>("ActiveDuration"))
          , AvailableDuration = g.Sum(x => x.Field<long>("AvailableDuration"))
          , NotAvailableDuration = g.Sum(x => x.Field<long>("NotAvailableDuration"))
          , WrapUpDuration = g.Sum(x => x.Field<long>("WrapUpDuration"))
          , OfflineDuration = totalDuration.TotalSeconds
                              - g.Sum(x => x.Field<long>("ActiveDuration"))
                              - g.Sum(x => x.Field<long>("AvailableDuration"))
                              - g.Sum(x => x.Field<long>("NotAvailableDuration"))
                              - g.Sum(x => x.Field<long>("WrapUpDuration"))
        }
      );

      // OfflineDuration is the window minus the four summed states. With a 32400-second window and
      // sums of 10000 active, 5000 available, 2000 not available and 1000 wrap-up, it is 32400 -
      // 18000 = 14400.
      foreach (var group in groupedTable)
      {
        var resultRow = resultTable.NewRow();
        resultRow[UniqueDateColumnName] = group.dt;
        resultRow["GroupName"] = group.gr;
        resultRow["UserName"] = group.us;
        resultRow["TotalDuration"] = group.TotalDuration;
        resultRow["ActiveDuration"] = group.ActiveDuration;
        resultRow["AvailableDuration"] = group.AvailableDuration;
        resultRow["NotAvailableDuration"] = group.NotAvailableDuration;
        resultRow["WrapUpDuration"] = group.WrapUpDuration;
        resultRow["OfflineDuration"] = group.OfflineDuration;
        resultTable.Rows.Add(resultRow);
      }

      SqlUtils.CopyDataTable(resultTable, table);
    }
  }
}
