using System;
using System.Collections.Generic;
using MXreport.DisplayFormats;


namespace MXreport {
	/// <summary>
	/// Distinct bit values let a column carry several aggregates at once, for example Sum | Average
	/// is 12.
	/// </summary>
	[Flags]
	[System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	public enum AggregateFunctions {
		[System.ComponentModel.Description("")				                ]							None = 0,
		[System.ComponentModel.Description("Footer Label")			        ]							Label = 1,
		[System.ComponentModel.Description("Count")				            ]							Count = 2,
		[System.ComponentModel.Description("Sum")				            ]							Sum = 4,
		[System.ComponentModel.Description("Average")				        ]							Average = 8,
		[System.ComponentModel.Description("Minimum")				        ]							Minimum = 16,
		[System.ComponentModel.Description("Maximum")				        ]							Maximum = 32,
		[System.ComponentModel.Description("Dictionary")			        ]							Dictionary = 64,	
		[System.ComponentModel.Description("Dictionary %")			        ]							DictionaryPrc = 128,	
	}

	[System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	public enum ColumnSortOrder {
		/// <summary>
		/// Member names are visible to reflection and serialization, so renaming them can break
		/// stored templates.
		/// </summary>
		soNone,
		soAsc,
		soDesc,
	}

	public enum PageOrientation {
		Portrait,
		Landscape,
	}

	[Flags]
	public enum ReportNodeAttributes {
		Undefined			= 0,
		ReadOnly			= 1,					// If set, the node cannot be deleted by user.
		Folder				= 16,					// Node is a folder.
		ProtectedFolder		= Folder | ReadOnly,	// A folder cannot be deleted / renamed, but items can be placed to this folder.
		Report				= 32,					// Node is a report (template).
		ProtectedReport		= Report | ReadOnly,	// Read-only report is seen as a report template with 'Delete' and 'Rename' menus disabled.
		CustomReport		= 64,					// Node contains a copy of the report template.
		ProtectedCustomReport = CustomReport | ReadOnly
	}

	[Flags] 
	public enum ReportView {
		[System.ComponentModel.Description("None")]				None			= 0x0000,
		[System.ComponentModel.Description("Summary")]			Summary			= 0x0001,
		[System.ComponentModel.Description("Chart")]			Chart			= 0x0002,
		[System.ComponentModel.Description("Detail (calls collapsed)")] DetailCollapsed	= 0x0004,
		[System.ComponentModel.Description("Detail (calls expanded)")]	DetailExpanded	= 0x0008,
	}
}
