/*
 * Builds the report footer from the aggregate functions checked on the template's plain columns.
 * The constructor runs Init, which creates one Line for each distinct non-label function display
 * name. Init then places each column's Cell in the line named after its function, and puts label
 * cells into every line. CompactLines can afterwards fold adjacent lines that share no columns
 * into one, using GetDisjointCells to compare them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MXreport.TemplateElements
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ReportFooter
    {
        #region Classes: Cell & Line

        [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
        public class Cell
        {
            public Cell(ReportColumn column, AggregateFunction function)
            {
                OwnerColumn = column;
                FunctionInfo = function;
            }
            public ReportColumn OwnerColumn { get; private set; }
            public AggregateFunction FunctionInfo { get; private set; }

            public string SourceColumnName
            {
                get
                {
                    // A Label function has no source column; any other function decorates the
                    // column's call summary display alias.
                    if (FunctionInfo.Type == AggregateFunctions.Label)
                        return null;
                    // Do not change to QuoteIdentifier. @alias.column.DisplayName is returned which is not mutilpled by ColumnAlias
                    return FunctionInfo.DecorateSummaryColumnName(OwnerColumn.CallSummaryDisplayColumnAlias);
                }
            }
            public string Label
            {
                get
                {
                    return FunctionInfo != null ? FunctionInfo.FooterLabel : string.Empty;
                }
            }
        }

        public class Line
        {
            List<Cell> cells = new List<Cell>();
            public Line() { }
            public Line(string footerLabel)
            {
                Label = footerLabel;
            }
            public ReportFooter ReportFooter { get; set; }
            public string Label { get; private set; }
            public List<Cell> Cells { get { return cells; } }

            public Cell FindCell(ReportColumn column)
            {
                // Columns match by their ColumnAlias text, not by reference.
                foreach (Cell c in cells)
                    if (c.OwnerColumn.ColumnAlias == column.ColumnAlias)
                        return c;
                return null;
            }

            public Cell this[ReportColumn column]
            {
                get
                {
                    Cell cell = FindCell(column);
                    // Throws for a missing column; FindCell is the call to use when the column may
                    // be absent.
                    if (cell == null)
                        throw new ApplicationException("Column: " + column.DisplayName + " not found in the collection");
                    return cell;
                }
            }
        }

        #endregion

        ReportTemplate template;
        List<Line> lines = new List<Line>();

        public ReportFooter(ReportTemplate template)
        {
            this.template = template;
            // The footer is built once, here, from the template's current columns; later column
            // changes are not picked up.
            Init();
        }

        public List<Line> Lines { get { return lines; } }

        public bool HasAnyLineWithColumn(ReportColumn column)
        {
            foreach (Line line in lines)
                if (line.FindCell(column) != null)
                    return true;
            return false;
        }

        public Line FindLineByLabel(string label)
        {
            foreach (Line line in lines)
            {
                // Ordinal comparison, and the first line with that label wins.
                if (String.Equals(label, line.Label))
                    return line;
            }

            return null;
        }

        private Line AddLine(string FooterLabel)
        {
            Line line = new Line(FooterLabel);
            line.ReportFooter = this;
            Lines.Add(line);
            return line;
        }

        /// <summary>
        /// Seek for footer cells which are disjoint between two footer lines
        /// </summary>
        /// <param name="line1">First line</param>
        /// <param name="line2">Second line</param>
        /// <returns>Disjoint cells which are included in line 2 and not included in line 1</returns>
        public Cell[] GetDisjointCells(Line line1, Line line2)
        {
            List<Cell> newLine = new List<Cell>();
            newLine.AddRange(line2.Cells);

            // Each line1 cell removes at most one line2 cell with the same OwnerColumn instance.
            // Line1 over columns A,B and line2 over A,C give [C]. The loop stops early once
            // nothing is left to remove.
            foreach (Cell cell in line1.Cells)
            {
                Cell findCell = newLine.FirstOrDefault(c => c.OwnerColumn == cell.OwnerColumn);
                if (findCell == null)
                    continue;
                newLine.Remove(findCell);
                if (newLine.Count == 0)
                    break;
            }

            return newLine.ToArray();
        }

        /// <summary>
        /// Join cells vertically if possible (for better performance and view)
        /// </summary>
        public void CompactLines()
        {
            // Start from 1 line
            for (int i = 1; i < lines.Count; ++i)
            {
                Line currentLine = lines[i - 1];
                Line newLine = lines[i];

                // Seek disjoint cells between two lines
                Cell[] newCells = GetDisjointCells(currentLine, newLine);

                // Lines merge only when they share no column. The merged line keeps the earlier
                // line's Label, and i steps back so the merged line is compared with the next one:
                // Sum{A}, Avg{B}, Max{A} become Sum{A,B} and Max{A}. Label cells sit in every
                // line, so any checked label function prevents all merging.
                if (newCells.Count() == newLine.Cells.Count)
                {
                    currentLine.Cells.AddRange(newCells);
                    lines.RemoveAt(i--);
                }
            }
        }

        private void Init()
        {
            // Init rebuilds from an empty list. If no non-label function is checked, no lines are
            // made, so the footer stays empty even when label functions are checked.
            Lines.Clear();

            // Получаем сначала набор всех функций
            var cfs = template.PlainColumns.SelectMany(c => c.Footer.Checked(), (c, a) => new { c, a }).Where(a => a.a.Type != AggregateFunctions.Label).Select(a => a.a.DisplayName).Distinct();

            // Если спиоск не пуст
            if (cfs.Count() > 0)
            {
                // то добавляем строки по количеству позиций
                foreach (var cf in cfs)
                    AddLine(cf);

                // Теперь укладываем всю информацию в footer
                var collection = template.PlainColumns.SelectMany(c => c.Footer.Checked(), (c, a) => new Cell(c, a));

                foreach (var cf in collection)
                {
                    // The same label Cell instance is added to every line, so a change to it shows
                    // in all of them.
                    if (cf.FunctionInfo.Type == AggregateFunctions.Label)
                    {
                        foreach (var fline in Lines)
                        {
                            fline.Cells.Add(cf);
                        }
                    }
                    else
                    {
                        // Lines were made from the distinct display names, so each non-label cell
                        // finds its line, and functions sharing a display name share one line.
                        Line line = FindLineByLabel(cf.FunctionInfo.DisplayName);
                        if (line != null)
                        {
                            line.Cells.Add(cf);
                        }
                    }
                }
            }
        }

        private bool ShowFooterLabels()
        {
            // True when any plain column has a checked Label function.
            var cfs = template.PlainColumns.SelectMany(c => c.Footer.Checked(), (c, a) => new { c, a }).Where(a => a.a.Type == AggregateFunctions.Label).Select(a => a.c);
            return cfs.Count() > 0;
        }

    }
}
