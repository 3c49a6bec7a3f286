using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Cyronex.Utils;

namespace MXreport
{
    /// <summary>
    /// A light in-memory table: the column definitions live in SchemaTable (no rows), the rows are
    /// SmartRows holding their values in column order. Adding, inserting or removing a column
    /// through Columns updates every row.
    /// </summary>
    public class SmartTable
    {
        public DataTable SchemaTable { get; private set; }
        public SmartColumnCollection Columns { get; private set; }
        public SmartRowCollection Rows { get; private set; }

        public string TableName
        {
            get { return SchemaTable.TableName; }
            set { SchemaTable.TableName = value; }
        }

        public SmartTable()
            : this(new DataTable())
        { }

        /// <summary>Copies the columns and rows of the DataTable.</summary>
        public SmartTable(DataTable table)
        {
            SchemaTable = table.Clone();
            Columns = new SmartColumnCollection(this);
            Rows = new SmartRowCollection(this);
            Columns.CollectionChanged += OnColumnsChanged;
            foreach (DataRow row in table.Rows)
                Rows.Add(row.ItemArray);
        }

        void OnColumnsChanged(object sender, SmartColumnChangedEventArgs e)
        {
            foreach (SmartRow row in Rows)
            {
                if (e.Action == CollectionChangeAction.Add)
                    row.ItemList.Insert(e.ColumnIndex, e.Column.DefaultValue);
                else
                    row.ItemList.RemoveAt(e.ColumnIndex);
            }
        }

        public SmartRow NewRow()
        {
            return new SmartRow(this);
        }

        /// <summary>Same columns, no rows.</summary>
        public SmartTable Clone()
        {
            return new SmartTable(SchemaTable);
        }

        /// <summary>Same columns and a copy of every row.</summary>
        public SmartTable Copy()
        {
            SmartTable result = Clone();
            foreach (SmartRow row in Rows)
                result.ImportRow(row);
            return result;
        }

        public DataTable CreateDataTable()
        {
            DataTable result = SchemaTable.Clone();
            result.BeginLoadData();
            foreach (SmartRow row in Rows)
                result.Rows.Add(row.ItemList.ToArray());
            result.EndLoadData();
            return result;
        }

        /// <summary>Appends a copy of the row.</summary>
        public void ImportRow(SmartRow row)
        {
            Rows.Add(row.ItemList);
        }

        /// <summary>
        /// Stable sort on the comma-separated columns, nulls first; an empty list leaves the order.
        /// </summary>
        public void Sort(string columns)
        {
            if (string.IsNullOrEmpty(columns))
                return;
            var sorted = Rows.OrderBy(r => r, new SmartRowComparer(this, columns)).ToList();
            Rows.Clear();
            Rows.AddRange(sorted);
        }

        /// <summary>
        /// Keeps each distinct combination of the comma-separated columns once, sorted by them;
        /// only those columns stay, in the listed order (callers read them by position).
        /// </summary>
        public void Distinct(string columns)
        {
            Sort(columns);
            var comparer = new SmartRowComparer(this, columns);
            var result = new List<SmartRow>();
            foreach (SmartRow row in Rows)
                if (result.Count == 0 || !comparer.Equals(result[result.Count - 1], row))
                    result.Add(row);
            string[] names = columns.Split(',');
            List<object[]> values = result.Select(r => names.Select(n => r[n]).ToArray()).ToList();
            DataColumn[] kept = names.Select(n => Columns[n]).ToArray();
            Rows.Clear();
            while (Columns.Count > 0)
                Columns.RemoveAt(0);
            Columns.AddRange(kept);
            foreach (object[] v in values)
                Rows.Add(v);
        }

        /// <summary>
        /// Normalises the values read from MySQL: unsigned integers become Int64, strings that came
        /// as UTF-8 bytes read one byte a character are decoded.
        /// </summary>
        public void ProcessTableAfterOpen()
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                DataColumn column = Columns[i];
                Type type = column.DataType;
                if (type == typeof(ushort) || type == typeof(uint) || type == typeof(ulong))
                {
                    column.DataType = typeof(long);
                    foreach (SmartRow row in Rows)
                        if (!SmartRowComparer.IsNull(row[i]))
                            row[i] = Convert.ToInt64(row[i]);
                }
                else if (type == typeof(string))
                {
                    foreach (SmartRow row in Rows)
                        if (row[i] is string s)
                            row[i] = s.FromAsciiUtf8();
                }
            }
        }

        /// <summary>Drops each row whose value in the column equals the previous row's.</summary>
        public void RemoveSequentialDuplicatedRows(string column)
        {
            int index = Columns.IndexOf(column);
            if (index == -1)
                throw new SmartColumnNotFoundException(column);
            for (int i = Rows.Count - 1; i > 0; i--)
                if (SmartRowComparer.ColumnsEqual(Rows[i][index], Rows[i - 1][index]))
                    Rows.Delete(i);
        }

        /// <summary>
        /// Adds the column if the table lacks it, with the default value (DBNull when null) in
        /// every existing row; returns the table's column of that name.
        /// </summary>
        public DataColumn AddColumnDef(string name, Type type, object defaultValue = null)
        {
            if (Columns.IndexOf(name) != -1)
                return Columns[name];
            var column = new DataColumn(name, type) { DefaultValue = defaultValue ?? DBNull.Value };
            Columns.Add(column);
            return column;
        }

        /// <summary>
        /// Inner join on left[leftKey] = right[rightKey]: the left columns, then the right ones,
        /// one row per matching pair in the order of the right table. Null keys match nothing.
        /// </summary>
        public static SmartTable JoinTable(SmartTable left, SmartTable right, string leftKey, string rightKey)
        {
            SmartTable result = new SmartTable();
            foreach (DataColumn c in left.Columns.Concat(right.Columns))
                result.Columns.Add(c.ColumnName, c.DataType);

            var leftRows = left.Rows.Where(r => !SmartRowComparer.IsNull(r[leftKey])).ToLookup(r => r[leftKey]);
            foreach (SmartRow row in right.Rows)
                foreach (SmartRow match in leftRows[row[rightKey]])
                    result.Rows.Add(match.ItemList.Concat(row.ItemList).ToArray());
            return result;
        }

        /// <summary>
        /// The rows of all tables (null ones skipped) reduced to the comma-separated key columns,
        /// typed as in the first table that has each; a table lacking a key gives DBNull there.
        /// </summary>
        public static SmartTable UnionTables(SmartTable[] tables, string keyColumns)
        {
            string[] keys = keyColumns.Split(',');
            SmartTable result = new SmartTable();
            var sources = tables.Where(t => t != null).ToArray();
            foreach (string key in keys)
            {
                DataColumn c = sources.Select(t => t.Columns[key]).FirstOrDefault(x => x != null);
                result.Columns.Add(key, c != null ? c.DataType : typeof(object));
            }
            foreach (SmartTable t in sources)
            {
                int[] indexes = keys.Select(k => t.Columns.IndexOf(k)).ToArray();
                foreach (SmartRow row in t.Rows)
                    result.Rows.Add(indexes.Select(i => i == -1 ? DBNull.Value : row[i]).ToArray());
            }
            return result;
        }
    }
}
