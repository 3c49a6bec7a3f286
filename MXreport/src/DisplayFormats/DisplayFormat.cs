using System.ComponentModel;		// For Description() attribute
using System;
using Cyronex.Utils;
using System.Reflection;

namespace MXreport.DisplayFormats {
	/// <summary>
	/// Values are not all single bits, so testing with HasFlag or a mask can match unrelated
	/// members.
	/// </summary>
	[System.Flags]		// If we decide to add bit-oriented formats, we are ready.
	[Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	public enum DisplayFormat {
		/// <summary>
		/// Browsable(false) hides a member from user pickers while keeping it usable in code.
		/// </summary>
		[Description("")								                    ] [Browsable(false)]					None					= 0x0000,

		[Description("Date and Time")					                    ] 										DateTime				= 0x0001,
		[Description("Date")							                    ] 										Date					= 0x0002,
		[Description("Time")							                    ] 										Time					= 0x0004,
		/// <summary>
		/// 0x0005 equals DateTime | Time, and 0x0006 equals Date | Time, so bit tests cannot tell
		/// these apart from their parts.
		/// </summary>
		[Description("Time with seconds")				                    ] 										TimeWithSecs			= 0x0005,
		[Description("Date and Time with seconds")		                    ] 										DateTimeWithSecs		= 0x0006,
		/// <summary>
		/// 0x0021 contains the QuarterHour bit 0x0020, so masking against TimeSlices or
		/// PeriodOfTime also matches ISO8601.
		/// </summary>
		[Description("ISO 8601 Format")					                    ]										ISO8601					= 0x0021,
		[Description("Hour")							                    ] 										Hour					= 0x0010,
		[Description("Quarter Hour")					                    ] 										QuarterHour				= 0x0020,
		[Description("Day of week")						                    ] 										DayOfWeek				= 0x0040,
		[Description("Week")							                    ] 										Week					= 0x0080,
		[Description("Month")							                    ] 										Month					= 0x0100,
		[Description("Year")							                    ] 										Year					= 0x0200,
		[Description("Duration")						                    ] [Browsable(false)]					Duration				= 0x0400,
		[Description("GlobalCallId")					                    ] [Browsable(false)]					GlobalCallId			= 0x0800,
		[Description("Half Hour")						                    ] 										HalfHour				= 0x1000,
		[Description("10 mins")							                    ] 										Min10					= 0x2000,
		/// <summary>
		/// CAD values start at 0x10000, leaving 0x4000 and 0x8000 unused.
		/// </summary>
		[Description("CAD Value")						                    ] 										CADValue				= 0x10000,
		[Description("CAD Description")					                    ] 										CADDescription			= 0x20000,
		[Description("CAD Value & Description")			                    ] 										CADValueDescription		= 0x40000,
						 // VVVVVV Combine enums above to make more sophisticated settings
		TimeSlices							= HalfHour | Min10 | QuarterHour | Hour,
		PeriodOfTime						= Date | DayOfWeek | Week | Month | Year | TimeSlices,

	};

	[Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	public interface IDisplayFormatter {
		bool		CheckType(ref object value);															// Report to caller if the value is of appropriate type. Raise flag if isn't.
		bool		ProcessValue(ref object value);															// Make any global transformation to the source value, and return true if transformation has been made.
		string		GetFormattedValue(object value);														// Convert source value to the displayed value.
	}

	[Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	public interface IPeriodDisplayFormatter {
		long				GetSecondsForPeriod(DateTime dt);
	}
}
