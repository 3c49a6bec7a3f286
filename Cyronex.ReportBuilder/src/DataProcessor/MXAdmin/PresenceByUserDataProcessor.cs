/*
 * Turns raw presence records in a DataSet's "data" table into one summary row per date, group and
 * user. The constructor fixes the report date range and daily time window from parameters. Process
 * finds the table and runs ProcessTable, which slices rows to that window, fills one per-status
 * duration column on each row from its StartTime and EndTime, then regroups the rows and sums
 * their durations. Every step works on the same DataTable, so the steps must run in this order.
 */
using System;
using System.Data;
using System.Linq;
using MXreport.Types;
using Cyronex.ReportBuilder.Utils;

namespace Cyronex.ReportBuilder.DataProcessor.MXAdmin
{
	public class PresenceByUserDataProcessor : IDataProcessor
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
		/// Both parameters must exist under these keys with these types, or the lookup or cast
		/// throws. Dates are cut to midnight, and times keep only hours, minutes and seconds, so
		/// 08:30:15.500 becomes 08:30:15.
		/// </summary>
		public PresenceByUserDataProcessor( CustomReportParameter.ParameterCollection parameters )
		{
			var paramDateSpan = (CustomReportParameter.DateSpanParameter)(parameters.Parameters[ "ReportDateSpan" ]);
			var paramTimeSpan = (CustomReportParameter.TimeSpanParameter)(parameters.Parameters[ "ReportTimeSpan" ]);
			startDate = paramDateSpan.StartDate.Date;
			endDate = paramDateSpan.EndDate.Date;
			startTime = new TimeSpan( paramTimeSpan.StartTime.Hour, paramTimeSpan.StartTime.Minute, paramTimeSpan.StartTime.Second );
			endTime = new TimeSpan( paramTimeSpan.EndTime.Hour, paramTimeSpan.EndTime.Minute, paramTimeSpan.EndTime.Second );
		}

		/// <summary>
		/// Throws ReportBuilderException when the set has no "data" table; otherwise it returns
		/// true.
		/// </summary>
		public virtual bool Process( DataSet dataSet )
		{
			if( !dataSet.Tables.Contains( DataTableName ) )
			{
				throw new ReportBuilderException("PresenceByUserDataProcessor: Cannot locate [data] in data set!");
			}

			// Get data table
			var dataTable = dataSet.Tables[ DataTableName ];

			ProcessTable( dataTable );

			return true;
		}

		/// <summary>
		/// Slicing must run first, because CalculateValues reads StartTime and EndTime as sliced.
		/// GroupDataTable then sums the durations that CalculateValues has just written.
		/// </summary>
		internal virtual void ProcessTable( DataTable table )
		{
			// Slice data table by time interval
			SqlUtils.MakeTimeSlices( table, StartTimeColumnName, EndTimeColumnName, UniqueDateColumnName, startDate, endDate, startTime, endTime );

			// Calculate values in table
			CalculateValues( table );

			// Grouping table by department and user
			GroupDataTable( table );

			// Save table for debug
			SqlUtils.SaveTableForDebug( table, "table1", "" );
		}

		internal virtual void CalculateValues( DataTable table )
		{
			// Calculate Duration
			foreach( DataRow row in table.Rows )
			{
				var startTime      = (DateTime)row[ StartTimeColumnName ];
				var duration       = ( (DateTime)row[ EndTimeColumnName ] - startTime );
				// A span of exactly 23:59:59 counts as a whole day, so a slice from 00:00:00 to
				// 23:59:59 yields 86400 seconds, not 86399.
				if( duration == new TimeSpan( 23, 59, 59 ) )
				{
					duration = new TimeSpan( 24, 0, 0 );
				}
				// StatType must be a non-null long. Codes not listed, such as 8 or 9, leave every
				// duration column of the row as it was.
				var statType = (long)row[ "StatType" ];

				switch( statType )
				{
					case 1: // HI_STAT_COMPUTER_AVAILABLE
						row[ "AvailableDuration" ] = duration.TotalSeconds;
						break;
					case 2: // HI_STAT_COMPUTER_NOT_AVAILABLE
						row[ "NotAvailableDuration" ] = duration.TotalSeconds;
						break;
					case 3: // HI_STAT_COMPUTER_BUSY
						row[ "BusyDuration" ] = duration.TotalSeconds;
						break;
					case 4: // HI_STAT_COMPUTER_ATLUNCH
						row[ "AtLunchDuration" ] = duration.TotalSeconds;
						break;
					case 5: // HI_STAT_COMPUTER_BEINAMEETING
						row[ "InAMeetingDuration" ] = duration.TotalSeconds;
						break;
					case 6: // HI_STAT_COMPUTER_BERIGHTBACK
						row[ "BeRightBackDuration" ] = duration.TotalSeconds;
						break;
					case 7: // HI_STAT_COMPUTER_APPEAROFFLINE
						row[ "AppearOfflineDuration" ] = duration.TotalSeconds;
						break;
					case 10: // HI_STAT_COMPUTER_BEPUTUSINACCOUNTDND
						row["ActiveDuration"]          = duration.TotalSeconds;
						break;
				}
			}
		}

		/// <summary>
		/// Builds the result in a clone with the same schema and writes only the key and duration
		/// columns, so the other columns of the new rows stay empty.
		/// </summary>
		internal virtual void GroupDataTable( DataTable table )
		{
			// Make new rows for each unique user with calculated values
			var newTable = table.Clone();

			// Length of the report window per day: 08:00 to 17:00 gives 32400 seconds, and
			// 00:00:00 to 23:59:59 is rounded up to 86400.
			TimeSpan totalDuration = endTime - startTime;
			if( totalDuration == new TimeSpan( 23, 59, 59 ) )
			{
				totalDuration = new TimeSpan( 24, 0, 0 );
			}

			// Makes one group per distinct StartDate, GroupName and UserName. Field<long> throws
			// on DBNull, so all eight duration columns must hold a value on every row, not only
			// the one that its StatType fills.
			var groupedData =
				from row in table.AsEnumerable()
				group row by new
				{
					dt = row.Field<DateTime>( UniqueDateColumnName ),
					gr = row.Field<string>( "GroupName" ),
					us = row.Field<string>( "UserName" )
				} into g
				select new
				{
					// OfflineDuration is the window minus all eight sums. With a 32400-second
					// window, 20000 seconds available and 5000 busy, it is 7400; it goes negative
					// if the sums exceed the window.
					StartDate            = g.Key.dt,
					GroupName            = g.Key.gr,
					UserName             = g.Key.us,
					TotalDuration        = totalDuration.TotalSeconds,
					AvailableDuration    = g.Sum( x => x.Field<long>( "AvailableDuration" ) ),
					NotAvailableDuration = g.Sum( x => x.Field<long>( "NotAvailableDuration" ) ),
					ActiveDuration       = g.Sum( x => x.Field<long>( "ActiveDuration" ) ),
					BusyDuration         = g.Sum( x => x.Field<long>( "BusyDuration" ) ),
					AtLunchDuration      = g.Sum( x => x.Field<long>( "AtLunchDuration" ) ),
					InAMeetingDuration   = g.Sum( x => x.Field<long>( "InAMeetingDuration" ) ),
					BeRightBackDuration  = g.Sum( x => x.Field<long>( "BeRightBackDuration" ) ),
					AppearOfflineDuration = g.Sum( x => x.Field<long>( "AppearOfflineDuration" ) ),
					OfflineDuration        = totalDuration.TotalSeconds - g.Sum( x => x.Field<long>( "AvailableDuration" ) ) - g.Sum( x => x.Field<long>( "NotAvailableDuration" ) ) - g.Sum( x => x.Field<long>( "ActiveDuration" ) ) - g.Sum( x => x.Field<long>( "BusyDuration" ) ) - g.Sum(x => x.Field<long>("AtLunchDuration")) - g.Sum(x => x.Field<long>("InAMeetingDuration")) - g.Sum(x => x.Field<long>("BeRightBackDuration")) - g.Sum( x => x.Field<long>( "AppearOfflineDuration"))
				};

			foreach( var grouped in groupedData )
			{
				var row	                   = newTable.NewRow();
				row[ UniqueDateColumnName ] = grouped.StartDate;
				row[ "GroupName" ]          = grouped.GroupName;
				row[ "UserName" ]				= grouped.UserName;
				row[ "TotalDuration" ]      = grouped.TotalDuration;
				row[ "AvailableDuration" ]  = grouped.AvailableDuration;
				row[ "NotAvailableDuration"]			= grouped.NotAvailableDuration;
				row[ "ActiveDuration" ]     = grouped.ActiveDuration;
				row[ "BusyDuration" ]			= grouped.BusyDuration;
				row[ "AtLunchDuration" ]		= grouped.AtLunchDuration;
				row[ "InAMeetingDuration" ] = grouped.InAMeetingDuration;
				row[ "BeRightBackDuration" ]			= grouped.BeRightBackDuration;
				row[ "AppearOfflineDuration" ] = grouped.AppearOfflineDuration;
				row[ "OfflineDuration" ]				= grouped.OfflineDuration;

				newTable.Rows.Add(row);
			}

			// Copy to original table
			SqlUtils.CopyDataTable( newTable, table );
		}
	}
}//end: Cyronex.ReportBuilder.DataProcessor.MXAdmin
