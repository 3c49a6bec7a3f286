/*
 * Contract for an element that exposes a settable call direction collection plus
 * SetDefaultCallDirections.
 */
using Cyronex.Utils;
using System.Reflection;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders {
	[Obfuscation (Feature = "renaming", ApplyToMembers = true)]
	interface ICallDirectionExtender {
		CallDirectionItemCollection	CallDirections {get; set;}
		void						SetDefaultCallDirections();
	}
}
