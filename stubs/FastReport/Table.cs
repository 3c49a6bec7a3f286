// Stand-in for the FastReport report engine: table objects. A TableObject prints itself into its
// ResultTable: through its ManualBuild handler (PrintRow/PrintColumn calls) or, without one, row by row.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FastReport.Table
{
    public enum TableLayout { AcrossThenDown, Wrapped }

    public class TableRowCollection : OwnedCollection<TableRow> { internal TableRowCollection(Base owner) : base(owner) { } }
    public class TableColumnCollection : OwnedCollection<TableColumn> { internal TableColumnCollection(Base owner) : base(owner) { } }

    public class TableBase : ReportComponentBase, IParent
    {
        public TableBase()
        {
            Columns = new TableColumnCollection(this);
            Rows = new TableRowCollection(this);
        }

        public TableColumnCollection Columns { get; private set; }
        public TableRowCollection Rows { get; private set; }
        public int ColumnCount => Columns.Count;
        public int RowCount => Rows.Count;
        /// <summary>Header rows meant to repeat on each page.</summary>
        public int FixedRows { get; set; }

        internal override IEnumerable<Base> Children => Columns.Cast<Base>().Concat(Rows);

        public override void AddChild(Base child)
        {
            if (child is TableColumn column)
                Columns.Add(column);
            else
                Rows.Add((TableRow)child);
        }

        internal override Base Clone(bool deep = true)
        {
            TableBase c = (TableBase)base.Clone(deep);
            c.Columns = new TableColumnCollection(c);
            c.Rows = new TableRowCollection(c);
            foreach (TableColumn column in Columns)
                c.Columns.Add((TableColumn)column.Clone());
            foreach (TableRow row in Rows)
                c.Rows.Add((TableRow)row.Clone());
            return c;
        }
    }

    public class TableColumn : ComponentBase
    {
        public TableColumn() { Width = 2 * Utils.Units.Centimeters; }
        public float MaxWidth { get; set; } = 10 * Utils.Units.Centimeters;
        public bool AutoSize { get; set; }
    }

    public class TableRow : ComponentBase, IParent
    {
        public TableRow() { Height = 0.5f * Utils.Units.Centimeters; }
        public bool AutoSize { get; set; }
        public int Index => (Parent as TableBase)?.Rows.IndexOf(this) ?? -1;
        internal bool PageBreak { get; set; }

        /// <summary>The cell in the given column; missing cells up to it are created.</summary>
        public TableCell this[int column]
        {
            get
            {
                while (ChildObjects.Count <= column)
                    ChildObjects.Add(new TableCell());
                return (TableCell)ChildObjects[column];
            }
        }
    }

    public class TableCell : TextObject, IParent
    {
        public int ColSpan { get; set; } = 1;
        public int RowSpan { get; set; } = 1;
    }

    public class TableObject : TableBase
    {
        bool? rowsFirst;
        int sourceRow, sourceColumn, resultRow;

        public bool CanBreak { get; set; } = true;
        public TableLayout Layout { get; set; }
        public TableResult ResultTable { get; private set; }

        /// <summary>When handled, the handler prints the table with PrintRow(s)/PrintColumn(s): either a row then its
        /// columns, or a column then its rows (whichever the handler calls first).</summary>
        public event EventHandler ManualBuild;

        /// <summary>Starts a new result row (rows first) or prints the cell of the row in the current column.</summary>
        public void PrintRow(int index)
        {
            if (rowsFirst == null)
                rowsFirst = true;
            if (rowsFirst == true)
            {
                sourceRow = index;
                ResultTable.Rows.Add((TableRow)Rows[index].Clone(false));
            }
            else
                PrintCell(index, sourceColumn, resultRow++);
        }

        /// <summary>Prints the cell of the column in the current row (rows first) or starts a new result column.</summary>
        public void PrintColumn(int index)
        {
            if (rowsFirst == null)
                rowsFirst = false;
            if (rowsFirst == true)
                PrintCell(sourceRow, index, ResultTable.RowCount - 1);
            else
            {
                sourceColumn = index;
                resultRow = 0;
                ResultTable.Columns.Add((TableColumn)Columns[index].Clone());
            }
        }

        public void PrintRows()
        {
            for (int i = 0; i < RowCount; i++)
                PrintRow(i);
        }

        /// <summary>Prints every column; with rows first, the columns the current row does not have yet.</summary>
        public void PrintColumns()
        {
            int start = rowsFirst == true ? ResultTable.Rows[ResultTable.RowCount - 1].ChildObjects.Count : 0;
            for (int i = start; i < ColumnCount; i++)
                PrintColumn(i);
        }

        /// <summary>Breaks the page after the last printed row.</summary>
        public void PageBreak()
        {
            if (ResultTable.RowCount > 0)
                ResultTable.Rows[ResultTable.RowCount - 1].PageBreak = true;
        }

        void PrintCell(int row, int column, int toRow)
        {
            if (toRow >= ResultTable.RowCount)
                ResultTable.Rows.Add((TableRow)Rows[row].Clone(false));
            TableRow target = ResultTable.Rows[toRow];
            if (ResultTable.ColumnCount <= target.ChildObjects.Count)
                ResultTable.Columns.Add((TableColumn)Columns[column].Clone());
            TableCell cell = (TableCell)Rows[row][column].Clone();
            cell.GetData(Report);
            target.AddChild(cell);
        }

        /// <summary>Builds ResultTable: runs ManualBuild (or prints all rows), then BeforePrint, then sizes it.</summary>
        internal TableResult Build()
        {
            ResultTable = new TableResult { FixedRows = FixedRows };
            rowsFirst = null;
            ResultTable.Parent = Parent;
            if (ManualBuild != null)
                ManualBuild(this, EventArgs.Empty);
            else
                for (int i = 0; i < RowCount; i++)
                {
                    PrintRow(i);
                    PrintColumns();
                }
            OnBeforePrint();
            ResultTable.CalcWidth();
            ResultTable.CalcHeight();
            ResultTable.OnAfterCalcBounds();
            return ResultTable;
        }
    }

    /// <summary>The printed copy of a TableObject.</summary>
    public class TableResult : TableBase
    {
        public event EventHandler AfterCalcBounds;

        internal void OnAfterCalcBounds() => AfterCalcBounds?.Invoke(this, EventArgs.Empty);

        /// <summary>Sets the height of auto-sized rows from the number of text lines in their cells.</summary>
        public void CalcHeight()
        {
            foreach (TableRow row in Rows.Where(r => r.AutoSize))
                row.Height = 0.5f * Utils.Units.Centimeters * Math.Max(1, row.ChildObjects.OfType<TableCell>().Select(c => c.Text.Split('\n').Length).DefaultIfEmpty(1).Max());
        }

        /// <summary>Sets the width of auto-sized columns from the longest text line of their single-column cells, up to MaxWidth.</summary>
        internal void CalcWidth()
        {
            for (int i = 0; i < ColumnCount; i++)
                if (Columns[i].AutoSize)
                {
                    int chars = Rows.Where(r => r.ChildObjects.Count > i && r[i].ColSpan == 1)
                        .SelectMany(r => r[i].Text.Split('\n')).Select(s => s.Length).DefaultIfEmpty(0).Max();
                    Columns[i].Width = Math.Min(Columns[i].MaxWidth, (chars + 1) * 0.2f * Utils.Units.Centimeters);
                }
        }
    }
}
