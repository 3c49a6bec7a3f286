/*
 * Contract for an element that has a chosen SecondsDisplayFormat and a method that lists the
 * formats it supports.
 */
using System.Collections.Generic;


namespace MXreport.ReportEngines.ICC.ReportElementExtenders {
	[System.Reflection.Obfuscation (Feature = "renaming", ApplyToMembers = true)]
	interface ISecondsDisplayFormat {
		SecondsDisplayFormat			DisplayFormat {get; set;}
		IEnumerable<SecondsDisplayFormat>	GetSupportedSecondsDisplayFormats();
	}
}
