/*
 * Base for CDR tree nodes that reads a row's cell by column display alias, tolerating aliases
 * missing from the table.
 */
using System;
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.CDR {
	internal class CDRBaseNode : NodeHelper {
		internal CDRBaseNode(SmartRow row) : base(row) { }
		protected string GetSafeValue(SmartRow row, ReportColumn column) {
			var idx = row.Table.Columns.IndexOf(column.DisplayColumnAlias);
			if (idx == -1) return strRefreshRequires;
			return row[idx].ToString();
		}
	} // end of class CDRBaseNode
}
