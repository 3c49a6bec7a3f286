/*
 * Pairs a report column with one of its bottom header cells and identifies it by the full title
 * built from every header row above that cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.ICC
{
    internal class Subcolumn : IEquatable<Subcolumn>
    {
        internal ReportColumn ReportColumn { get; set; }
        internal ColumnHeaderCell Cell { get; set; }

        public override string ToString()
        {
            return FullTitle;
        }

        internal Subcolumn(ReportColumn column, ColumnHeaderCell cell)
        {
            ReportColumn = column;
            Cell = cell;
        }

        // return concatenated titles from all upper rows
        internal string FullTitle
        {
            get
            {
                string title = string.Empty;
                List<ColumnHeaderRow> rows = ReportColumn.Extender.HeaderRows;
                int found = rows.Last().Cells.IndexOf(Cell);
                int total = rows.Last().Cells.Count;

                // A cell that is not in the bottom row yields an empty title.
                if (found == -1)
                    return title;

                List<string> titles = new List<string>();
                foreach (ColumnHeaderRow row in rows)
                {
                    // Maps the bottom cell index to this row's cell, taking each cell to span an
                    // equal number of bottom cells. Example: rows of 1, 2 and 4 cells with found 3
                    // pick cells 0, 1 and 3, producing "A - B (C)". Empty titles are skipped.
                    int column = found / (total / row.Cells.Count);
                    titles.Add(row.Cells[column].Title);
                }

                for (int i = 0; i < titles.Count; i++)
                {
                    if (titles[i] == string.Empty)
                        continue;

                    if (i == 0)                     // heading row (e.g. ACD Calls)
                        title = titles[0];
                    else if (i == titles.Count - 1) // last row with actual columns (e.g "Inbound" or "Outbound" in "Serviced")
                        title += string.Format(" ({0})", titles[i]);
                    else                            // other rows
                        title += string.Format(" - {0}", titles[i]);
                }

                return title;
            }
        }

        /// <summary>
        /// Equality looks only at the full title, so subcolumns of different report columns with
        /// identical titles compare equal.
        /// </summary>
        public bool Equals(Subcolumn other)
        {
            return FullTitle == other.FullTitle;
        }
    }
}
