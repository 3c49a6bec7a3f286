using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

using Cyronex.Utils;
using Cyronex.ReportBuilder;

using MXreport.ValueEditors;

namespace MXreport.TemplateElements
{
	/// <summary>
	/// Interface of the processing unit to evaluate a row selected from the view represented by this template
	/// </summary>
	[Obfuscation( Feature = "renaming", ApplyToMembers = true )]
	public interface ICallSummaryEvaluator
	{
		/// <summary>
		/// Function that will be performed by the object ( see <see cref="CallSummaryFunctionEnum"/>)
		/// </summary>
		CallSummaryFunctionEnum Func { get; }

		/// <summary>
		/// This method will be called before evaluation any rows from the query's resultset
		/// </summary>
		void Init();

		/// <summary>
		/// This method called after all the rows will be processed
		/// </summary>
		/// <param name="value">Result of evaluation</param>
		/// <param name="count">Number of items processed so far</param>
		/// <returns>False if the value not evaluated due some problems</returns>
		bool Fini( ref object value, int count );

		/// <summary>
		/// Evaluate the current row 
		/// </summary>
		/// <param name="row">Row to process</param>
		/// <param name="value">Evaluate any value using the supplied row</param>
		/// <returns>false if the value not evaluated</returns>
		bool Eval( SmartRow row, ref object value, bool duplicate );
	}
	
	///<summary>Define the values of <b>OPERATION</b> attribute of the <c>CALL SUMMARY FUNCTION</c> element tag</summary>
	[Flags]
	[Obfuscation( Feature = "renaming", ApplyToMembers = true )]
	public enum CallSummaryFunctionEnum
	{
		///<summary>Default (None)</summary>
		[Description("Default")] None = 0,
		///<summary>Empty Value</summary>
		[Description("Empty Value")] EmptyValue       = 0x001,
		///<summary>First Found</summary>
		[Description("First Found")] FirstFound       = 0x002,
		///<summary>Last Found</summary>
		[Description("Last Found")] LastFound         = 0x004,
		///<summary>First Agent</summary>
		[Description("First Agent")] FirstAnsweredAgent   = 0x008,
		///<summary>Agent with longest duration</summary>
		[Description("Agent w/ longest duration")] LongestDuration = 0x010,
		///<summary>Sum of the duration</summary>
		[Description("Sum of the duration")] DurationSum = 0x020,
	}

	/// <summary>
	/// Define the internal types, supported by the MXreport library.
	/// For the report creation MXreport needs known to the library type
	/// </summary>
	[Obfuscation( Feature = "renaming", ApplyToMembers = true )]
	public enum ReportTypeEnum
	{
		///<summary>Undefined</summary>
		Undefined,
		///<summary>CDR report</summary>
		CDR,
		///<summary>ICC Report</summary>
		ICC,
	}

	///<summary>Define types of the charts</summary>
	[Obfuscation( Feature = "renaming", ApplyToMembers = true )]
	public enum ChartType
	{
		///<summary>None</summary>
		[Description("None")]      None = 0,
		///<summary>Bar</summary>
		[Description("Bar")]       Bar = 1,
		///<summary>Stacked Bar</summary>
		[Description("Stacked Bar")]  StackedBar = 2,
		///<summary>100% Stacked Bar</summary>
		[Description("100% Stacked Bar")]  StackedBar100 = 3,
		///<summary>Columns</summary>
		[Description("Column")]        Columns = 4,
		///<summary>Stacked Column</summary>
		[Description("Stacked Column")]      StackedColumn = 5,
		///<summary>100% Stacked Column</summary>
		[Description("100% Stacked Column")]  StackedColumn100 = 6,
		///<summary>Line</summary>
		[Description("Line")]      Line = 7,
		///<summary>Pie</summary>
		[Description("Pie")]       Pie = 8,
	}

	///<summary>Define the values of <b>CALCULATION METHOD</b> attribute of the element in the template</summary>
	[Obfuscation( Feature = "renaming", ApplyToMembers = true )]
	public enum ElementCalculationMethod
	{
		///<summary>None</summary>
		None,
		///<summary>Count all the entries</summary>
		TotalCount,
		///<summary>Calculate percent of the entries</summary>
		Percent,
	}

	 ///<summary>Define the logical operators, used to combine 2 individual conditions ( not yet supported by the software )</summary>
	[Obfuscation( Feature = "renaming", ApplyToMembers = true )]
	public enum ConditionLogicalOperator
	{
		///<summary>Empty or no operator (unary operator case)</summary>
		[Description("")] loNone,
		///<summary>OR</summary>
		[Description("or")] loOR,
		///<summary>AND</summary>
		[Description("and")] loAND,
	}

	/// <summary>
	/// Defined different ways to generate a condition in the SQL statement
	/// Use "WHEN &lt;x&gt; = &lt;value&gt;" or for complex expression "WHEN &lt;x&gt; LIKE '%&lt;value&gt;%'"
	/// </summary>
	[Obfuscation( Feature = "renaming", ApplyToMembers = true )]
	public enum ConditionSqlGeneratingMethod
	{
		///<summary>Regular method</summary>
		Normal,
		///<summary>Use pseudo-join: = (SELECT ... WHERE ....)</summary>
		IncIndexSubq,
		///<summary>Use pseudo-join with IN clause: IN (SELECT ... WHERE ....)</summary>
		IndexSubq,
		///<summary>Generate date span</summary>
		DateSpan,
	}

	/// <summary>
	/// Allowed combinations of the Element's flag to define where the element will be visible
	/// </summary>
	[Flags]
	[Obfuscation( Feature = "renaming", ApplyToMembers = true )]
	public enum ElementVisibility
	{
		/// <summary>Nothing</summary>
		None    = 0x0000,
		/// <summary>Condition select statement only</summary>
		Selection  = 0x0001, 
		/// <summary>Condition where clause only</summary>
		Condition  = 0x0002,
		/// <summary>Order by clause only</summary>
		Sorting = 0x0004,
		/// <summary>Group by clause only</summary>
		Grouping  = 0x0008,
		/// <summary>Everiwhere</summary>
		All     = Selection | Condition | Sorting | Grouping,
		/// <summary>Management lists (taken off elements expanded from another)</summary>
		Mgmt    = 0x0010,
		/// <summary>Visual lists (taken off the parent of expanded elements)</summary>
		Visual  = 0x0020,
	}
}
