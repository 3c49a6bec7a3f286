using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MXreport.TemplateElements;
using Cyronex.Utils;

namespace MXreport.ReportEngines.CDR {
	/// <summary>
	/// Specific Report Template.
	/// </summary>
	internal class CDRReportTemplate : ReportTemplate {
		/// <summary>
		/// CDR report template constructor
		/// </summary>
		public CDRReportTemplate() { }

		/// <summary>
		/// Skip all sessions within a call until that call hits grouped column, 
		/// e.g. Include all sessions having victim's first name "Bill" as well as any
		/// other parts of the calls including "Bill" in any other column.
		/// </summary>
		public bool SkipTillTheCallHitTheGroup { get; set; }

		/// <summary>
		/// Include sessions that exactly match original query.
		/// </summary>
		public bool ExactMatchSessionsOnly { get; set; }

		// Return HashSet of the values of agent reference conditions
		public HashSet<string> GetSpecifiedUserIds() {
			var result = new HashSet<string>();
			// Matches agent-list conditions of either reference type, searching nested conditions
			// too.
			var agentConditions = Conditions.FindAllConditionsRecurs(x => x.Element.AuxiliaryListName == "agent" && (x.Element.TypeName == "reference" || x.Element.TypeName == "participant_reference"));
			foreach (var c in agentConditions) {
				// Only the first value of each condition is read, as a comma-separated list;
				// duplicates collapse in the set and empty entries are kept.
				if (c.Values.Count > 0) {
					foreach (var val in c.Values[0].Split(',')) {
						result.Add(val);
					}
				}
			}
			return result;
		}

		/// <summary> Before report generation. </summary>
		public override void BeforeReportGeneration() {
			base.BeforeReportGeneration();
			// The report must always group by call, so CALLID is added as a hidden grouped column
			// when the user did not group by it.
			ReportColumn callIdColumn = GroupedColumns.FindColumnByAlias("CALLID");
			if (callIdColumn == null) {
				callIdColumn = new ReportColumn(ReportType.FindElementByAlias("CALLID"), this);
				callIdColumn.Grouped = true;
				callIdColumn.ReadOnly = true;
				callIdColumn.IsCallSummary = true;
				// Header and footer are hidden after adding, so the call group shows no heading or
				// total rows.
				GroupedColumns.Add(callIdColumn);
				callIdColumn.ShowHeader = false;
				callIdColumn.ShowFooter = false;
			} else {
				System.Diagnostics.Debug.Assert(callIdColumn!=null);
				callIdColumn.ShowHeader = false;
				callIdColumn.ShowFooter = false;
				var idx = GroupedColumns.IndexOf(callIdColumn);
				// CALLID is kept as the innermost group, so every user grouping encloses whole
				// calls.
				if (idx != GroupedColumns.Count- 1) {
					GroupedColumns.Move(idx, GroupedColumns.Count - 1);
				}
			}
		}

		/// <summary>
		/// Loads the template from its xml definition
		/// </summary>
		/// <param name="xTemplate">An xml definition of this template</param>
		protected override void LoadFromXElement(XElement xTemplate) {
			base.LoadFromXElement(xTemplate);
			var spFeatures = xTemplate.Element("SpecFeatures");
			// Without SpecFeatures both options keep their current values.
			if (spFeatures != null) {
				SkipTillTheCallHitTheGroup = XmlUtils.SafeElementBool(spFeatures, "SkipTillTheCallHitTheGroup");
				ExactMatchSessionsOnly = XmlUtils.SafeElementBool(spFeatures, "ExactMatchOnly");
			}
		}
		/// <summary>
		/// Converts this template into its xml definition
		/// </summary>
		/// <returns>An xml definition of this template</returns>
		protected override XElement ToXElement() {
			var xTemplate = base.ToXElement();
			// Element names here must match those read in LoadFromXElement; ExactMatchSessionsOnly
			// is stored as "ExactMatchOnly".
			xTemplate.Add(new XElement("SpecFeatures",
				new XElement("SkipTillTheCallHitTheGroup", SkipTillTheCallHitTheGroup),
				new XElement("ExactMatchOnly", ExactMatchSessionsOnly)
			));
			return xTemplate;
		}

		/// <summary>
		/// Creates sql query building class using query element.
		/// </summary>
		protected override SqlQueryBuilder CreateSqlQueryBuilder(Query q) {
			return new CDRSqlQueryBuilder(q, this);
		}
	} // end of class CDRReportTemplate
}
