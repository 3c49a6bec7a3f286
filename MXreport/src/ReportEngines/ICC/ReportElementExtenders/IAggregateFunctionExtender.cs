/*
 * Contract for an element that carries aggregate functions: the chosen function collection,
 * supported and default AggregateFunction flag sets, and a SetDefaultFunctions method.
 */
using Cyronex.Utils;
using System.Reflection;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders {
	[Obfuscation (Feature = "renaming", ApplyToMembers = true)]
	interface IAggregateFunctionExtender {
		AggregateFunctionItemCollection			Functions {get; set;}
		AggregateFunction						SupportedFunctions {get; set;}
		AggregateFunction						DefaultFucntions {get; set;}
		void									SetDefaultFunctions();
	}
}
