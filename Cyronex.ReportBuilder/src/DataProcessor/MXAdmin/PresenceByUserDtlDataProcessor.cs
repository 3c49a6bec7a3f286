/*
 * Prepares a DataSet's "data" table for a detailed presence report with one row per distinct
 * status interval. The constructor fixes the date range and daily window from parameters. Process
 * locates the table, and ProcessTable slices its rows to that window, stores each row's length in
 * seconds in Duration, then rebuilds the table with duplicate rows merged. Each step works on the
 * same DataTable and relies on the one before it.
 */
using System;
using System.Data;
using System.Linq;
using MXreport.Types;
using Cyronex.ReportBuilder.Utils;

namespace Cyronex.ReportBuilder.DataProcessor.MXAdmin
{
	public class PresenceByUserDtlDataProcessor : IDataProcessor
	{
		public const string DataTableName = "data";
		public const string StartTimeColumnName = "StartTime";
		public const string EndTimeColumnName = "EndTime";
		public const string UniqueDateColumnName = "StartDate";
		public const string DurationColumnName = "Duration";

		internal DateTime startDate;
		internal DateTime endDate;
		internal TimeSpan startTime;
		internal TimeSpan endTime;

		/// <summary>
		/// Needs ReportDateSpan and ReportTimeSpan with the cast types, or it throws. Dates drop
		/// their time part and times drop milliseconds.
		/// </summary>
		public PresenceByUserDtlDataProcessor( CustomReportParameter.ParameterCollection parameters )
		{
			var paramDateSpan = (CustomReportParameter.DateSpanParameter)(parameters.Parameters[ "ReportDateSpan" ]);
			var paramTimeSpan = (CustomReportParameter.TimeSpanParameter)(parameters.Parameters[ "ReportTimeSpan" ]);
			startDate = paramDateSpan.StartDate.Date;
			endDate = paramDateSpan.EndDate.Date;
			startTime = new TimeSpan( paramTimeSpan.StartTime.Hour, paramTimeSpan.StartTime.Minute, paramTimeSpan.StartTime.Second );
			endTime = new TimeSpan(paramTimeSpan.EndTime.Hour, paramTimeSpan.EndTime.Minute, paramTimeSpan.EndTime.Second);
		}

		/// <summary>
		/// Throws ReportBuilderException if "data" is absent; otherwise it returns true.
		/// </summary>
		public virtual bool Process( DataSet dataSet )
		{
			if( !dataSet.Tables.Contains( DataTableName ) )
			{
				throw new ReportBuilderException("PresenceByUserDtlDataProcessor: Cannot locate [data] in data set!");
			}

			// Get data table
			var dataTable = dataSet.Tables[ DataTableName ];

			ProcessTable( dataTable );

			return true;
		}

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

		/// <summary>
		/// Writes Duration on every row, whatever its status. For example, 09:00 to 09:45 gives
		/// 2700 seconds, and a span of exactly 23:59:59 is stored as 86400.
		/// </summary>
		internal virtual void CalculateValues( DataTable table )
		{
			foreach( DataRow row in table.Rows )
			{
				var startTime		= (DateTime)row[ StartTimeColumnName ];
				var duration		= ( (DateTime)row[ EndTimeColumnName ] - startTime );
				if( duration == new TimeSpan( 23, 59, 59 ) )
				{
					duration = new TimeSpan( 24, 0, 0 );
				}
				row[ DurationColumnName ] = duration.TotalSeconds;
			}
		}

		/// <summary>
		/// Groups on every column it copies, including StartTime and Duration, so only rows equal
		/// in all seven collapse into one. The output keeps one row per distinct combination.
		/// </summary>
		internal virtual void GroupDataTable( DataTable table )
		{
			// Make new rows for each unique user with calculated values
			var newTable = table.Clone();

			TimeSpan totalDuration = endTime - startTime;
			if( totalDuration == new TimeSpan( 23, 59, 59 ) )
			{
				totalDuration = new TimeSpan( 24, 0, 0 );
			}

			var groupedData =
				from row in table.AsEnumerable()
				group row by new
				{
					// Field<long> on Duration throws if any row holds DBNull there, so
					// CalculateValues must have run first.
					dt = row.Field<DateTime>( UniqueDateColumnName ),
					st = row.Field<DateTime>( StartTimeColumnName ),
					gr = row.Field<string>( "GroupName" ),
					us = row.Field<string>( "UserName" ),
					ext = row.Field<string>( "Extension" ),
					dur = row.Field<long>( DurationColumnName ),
					prs = row.Field<string>( "StatName" )
				} into g
				select new
				{
					StartDate            = g.Key.dt,
					StartTime            = g.Key.st,
					GroupName            = g.Key.gr,
					UserName             = g.Key.us,
					Extension            = g.Key.ext,
					Duration				= g.Key.dur,
					StatName		 = g.Key.prs,
					TotalDuration        = totalDuration.TotalSeconds
				};

			// Columns outside the seven written here, such as EndTime, stay empty in the rebuilt
			// rows.
			foreach( var grouped in groupedData )
			{
				var row                     = newTable.NewRow();
				row[ UniqueDateColumnName ] = grouped.StartDate;
				row[ StartTimeColumnName ]  = grouped.StartTime;
				row[ "GroupName" ]          = grouped.GroupName;
				row[ "UserName" ]           = grouped.UserName;
				row[ "Extension" ]          = grouped.Extension;
				row[ DurationColumnName ]                 = grouped.Duration;
				row[ "StatName" ]           = grouped.StatName;

				newTable.Rows.Add( row );
			}

			// Copy to original table
			SqlUtils.CopyDataTable( newTable, table );
		}
	}
}
