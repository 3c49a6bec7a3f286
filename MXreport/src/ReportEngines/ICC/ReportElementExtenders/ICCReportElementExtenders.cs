/*
 * Declares the enums used by ICC report element extenders and ICC reports. AggregateFunction and
 * CallDirection are bit flags, so several values combine in one setting, while the rest are plain
 * lists. Many members carry a Description for display text, and some also carry an Abbreviation
 * for short labels.
 */
using System;
using MXreport.ReportEngines.ICC;
using MXreport.ReportEngines.CDR;
using Cyronex.UI.Tree;
using System.ComponentModel;
using Cyronex.Utils;
using System.Collections.Generic;


namespace MXreport.ReportEngines.ICC.ReportElementExtenders {
	[Flags]
	public enum AggregateFunction {
		None	= 0,
		/// <summary>
		/// Count and EventCount share the Description "Count" and differ only in their value and
		/// Abbreviation.
		/// </summary>
		[Abbreviation ("∑")]	[Description("Count")]				Count			= 1 << 0,
		[Abbreviation ("%")]	[Description("Percent")]			Percent			= 1 << 1,
		[Abbreviation ("Min")]	[Description("Minimum")]			Min				= 1 << 2,
		[Abbreviation ("Max")]	[Description("Maximum")]			Max				= 1 << 3,
		[Abbreviation ("Avg")]	[Description("Average")]			Avg				= 1 << 4,
		[Abbreviation ("Total")] [Description("Total")]				Sum				= 1 << 5,
		[Abbreviation ("Count")] [Description("Count")]				EventCount		= 1 << 6,

		/// <summary>
		/// Preset combinations: PrcCnt is 1|2 = 3, MinMaxAvgSum is 4|8|16|32 = 60, and MinMaxAvg is
		/// 4|8|16 = 28.
		/// </summary>
		PrcCnt				= Count | Percent,
		MinMaxAvgSum		= Min | Max | Avg | Sum,
		MinMaxAvg			= Min | Max | Avg
	}

	enum BasicPresence {
		[Description("Logged Out")]			LoggedOut 			= 0,
		[Description("Available")]			Available			= 1,
		[Description("Not Available")]		NotAvaliable		= 2,
		[Description("Busy")]				Busy				= 3,
		[Description("At Lunch")]			AtLunch				= 4,
		[Description("In a Meeting")]		InAMeeting			= 5,
		[Description("Be Right Back")]		BeRightBack			= 6,
		[Description("Appear Offline")]		AppearOffline		= 7,
		[Description("Wrap Up")]			WrapUp				= 8,
		[Description("Active")]				Active				= 9,

		[Description("On the Phone")]		OnThePhone			= 10,
		[Description("On Call")]			OnCall				= 11,

		/// <summary>
		/// Total follows the state values at 12 and has an empty Description.
		/// </summary>
		[Description("")]					Total				= 12
	}

	/// <summary>
	/// This is a different type from the internal CallDirection in the CDR namespace; here the
	/// values are flags, so Inbound|Outbound is 3.
	/// </summary>
	[Flags]
	public enum CallDirection {
		[Description("Inbound")]	[Abbreviation ("In")]						Inbound		= 1 << 0,
		[Description("Outbound")]	[Abbreviation ("Out")]						Outbound	= 1 << 1,
		[Description("Total")]		[Abbreviation ("Total")]					Total		= 1 << 2,
	}


	enum SecondsDisplayFormat {
		[Description("Seconds")]						AbsoluteValue,
		[Description("mm:ss")]							MM_SS,
		[Description("hh:mm")]							HH_MM,
		[Description("hh:mm:ss")]						HH_MM_SS
	}
}

namespace MXreport.ReportEngines.ICC {
	enum ChartSeries {
		[Description("Column data")]		Columns,
		[Description("Category")]    		Category
	}

	enum ChartSize {
		[Description("Small")]				Small,
		[Description("Medium")]				Medium,
		[Description("Large")]				Large
	}

	enum ICCReportStyle {
		GroupSuperHeader,
		GroupHeader,
		DataCell,
		TableHeader,
		GroupTotal,
		ClearCell
	}

	enum PresenceTypes {
		Offline,
		Available,
		NA,
		WrapUp,

		/// <summary>
		/// Any is 0x7FFFFFFF, the largest int, set well apart from the sequential values 0 to 3.
		/// </summary>
		Any					= 0x7FFFFFFF
	}

	enum QueryIndexes {
		Calls		= 0,
		Presences	= 1,
		Queue		= 2
	}
}
