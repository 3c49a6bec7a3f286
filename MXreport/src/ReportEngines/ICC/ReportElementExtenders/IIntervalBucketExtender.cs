/*
 * Contract for an element that exposes a settable bucket interval collection plus
 * SetDefaultIntervals.
 */
using Cyronex.Utils;
using System.Reflection;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders {
	[Obfuscation (Feature = "renaming", ApplyToMembers = true)]
	interface IIntervalBucketExtender {
		BucketIntervalCollection	Intervals {get; set;}
		void						SetDefaultIntervals();
	}
}
