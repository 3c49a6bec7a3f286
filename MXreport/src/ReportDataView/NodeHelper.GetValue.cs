namespace MXreport.ReportDataView
{
    internal partial class NodeHelper
    {
        /// <summary>
        /// The text of the column's display field in this node's row; the refresh notice when the
        /// loaded data lacks that field, empty for a node without a row.
        /// </summary>
        internal virtual string GetValue(ReportColumn column, NodeGetValueReason reason)
        {
            if (Row == null)
                return string.Empty;
            int index = Row.Table.Columns.IndexOf(column.DisplayColumnAlias);
            return index == -1 ? strRefreshRequires : Row[index].ToString();
        }
    }
}
