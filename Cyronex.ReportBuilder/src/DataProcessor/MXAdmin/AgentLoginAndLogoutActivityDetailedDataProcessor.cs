/*
 * Fills in the login duration of each row of the data set's LoginTable. The constructor reduces
 * the report's date span to whole dates and its time span to times of day, to the second. Process
 * then passes these bounds to SqlUtils.MakeTimeSlices before the duration pass. The summary
 * processor runs this class first and groups its output.
 */
using System;
using System.Data;
using System.Linq;

using MXreport.Types;
using MXreport.Types.CustomReportParameter;

using Cyronex.ReportBuilder.Utils;

namespace Cyronex.ReportBuilder.DataProcessor.MXAdmin
{
  public class AgentLoginAndLogoutActivityDetailedDataProcessor : IDataProcessor
  {
    public const string LoginTableName = "LoginTable";

    public const string GroupName = "GroupName";
    public const string GroupExtension = "GroupExtension";
    public const string UserName = "UserName";
    public const string UserType = "UserType";
    public const string LoginStartTime = "LoginStartTime";
    public const string LoginEndTime = "LoginEndTime";
    public const string LoginDuration = "LoginDuration";

    DateTime startDate;
    DateTime endDate;

    TimeSpan startTime;
    TimeSpan endTime;

    /// <summary>
    /// Both "ReportDateSpan" and "ReportTimeSpan" must be in the collection with these exact types,
    /// or the lookup or the cast throws.
    /// </summary>
    public AgentLoginAndLogoutActivityDetailedDataProcessor(ParameterCollection parameters)
    {
      DateSpanParameter dateSpan = (DateSpanParameter)parameters.Parameters["ReportDateSpan"];
      TimeSpanParameter timeSpan = (TimeSpanParameter)parameters.Parameters["ReportTimeSpan"];

      // Only the date part is kept, and only hours, minutes and seconds of the times; milliseconds
      // are dropped.
      this.startDate = dateSpan.StartDate.Date;
      this.endDate = dateSpan.EndDate.Date;
      this.startTime = new TimeSpan(timeSpan.StartTime.Hour, timeSpan.StartTime.Minute, timeSpan.StartTime.Second);
      this.endTime = new TimeSpan(timeSpan.EndTime.Hour, timeSpan.EndTime.Minute, timeSpan.EndTime.Second);
    }

    public bool Process(DataSet dataSet)
    {
      if (!dataSet.Tables.Contains(LoginTableName))
      {
        throw new ReportBuilderException("AgentLoginAndLogoutActivityDetailedDataProcessor: Cannot locate LoginTable in data set!");
      }

      DataTable loginTable = dataSet.Tables[LoginTableName];
      ProcessLoginTable(loginTable);

      return true;
    }

    void ProcessLoginTable(DataTable loginTable)
    {
          // Slicing runs before CalculateValues, so durations are measured on the rows and times
          // it leaves.
          SqlUtils.MakeTimeSlices(loginTable, LoginStartTime, LoginEndTime, "", startDate, endDate, startTime, endTime);
          CalculateValues(loginTable);
    }

    void CalculateValues(DataTable loginTable)
    {
      foreach(DataRow row in loginTable.Rows)
      {
        DateTime loginStart = (DateTime)row[LoginStartTime];
        DateTime loginEnd = (DateTime)row[LoginEndTime];

        TimeSpan loginDurationSpan = loginEnd - loginStart;
        // An end at exactly 23:59:59 gains one second, as if it ended at midnight. For example,
        // 23:00:00 to 23:59:59 gives 3599 + 1 = 3600 seconds.
        row[LoginDuration] = loginDurationSpan.TotalSeconds + ((loginEnd.TimeOfDay == new TimeSpan(23, 59, 59)) ? 1 : 0);
      }
    }
  }
}
