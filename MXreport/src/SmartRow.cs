using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MXreport
{
    /// <summary>
    /// One row of a SmartTable: a plain list of values in column order. Values given to the
    /// constructors or to ItemList are copied, so callers may reuse their buffers.
    /// </summary>
    public class SmartRow
    {
        List<object> items;

        public SmartTable Table { get; set; }

        /// <summary>A detached row holding each column's default value (DBNull unless set).</summary>
        public SmartRow(SmartTable table)
        {
            Table = table;
            items = table.Columns.Select(c => c.DefaultValue).ToList();
        }

        public SmartRow(SmartTable table, object[] values)
        {
            Table = table;
            items = new List<object>(values);
        }

        public SmartRow(SmartTable table, List<object> values)
            : this(table, values.ToArray())
        { }

        public List<object> ItemList
        {
            get { return items; }
            set { items = new List<object>(value); }
        }

        public object this[int index]
        {
            get { return items[index]; }
            set { items[index] = ToColumnType(index, value); }
        }

        /// <summary>A value set into a column takes the column's type, as in a DataRow (e.g. 0 into a long column).</summary>
        object ToColumnType(int index, object value)
        {
            Type type = Table.Columns[index].DataType;
            return value == null || value is DBNull || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type);
        }

        public object this[string columnName]
        {
            get { return items[IndexOf(columnName)]; }
            set { this[IndexOf(columnName)] = value; }
        }

        public object this[DataColumn column]
        {
            get { return this[column.ColumnName]; }
            set { this[column.ColumnName] = value; }
        }

        int IndexOf(string columnName)
        {
            int index = Table.Columns.IndexOf(columnName);
            if (index == -1)
                throw new SmartColumnNotFoundException(columnName);
            return index;
        }

        public bool IsNull(string columnName)
        {
            return SmartRowComparer.IsNull(this[columnName]);
        }

        // The default is returned for null and DBNull values.
        public int AsInt(string columnName, int defaultValue = 0)
        {
            return IsNull(columnName) ? defaultValue : Convert.ToInt32(this[columnName]);
        }

        public long AsLong(string columnName, long defaultValue = 0)
        {
            return IsNull(columnName) ? defaultValue : Convert.ToInt64(this[columnName]);
        }

        public float AsFloat(string columnName, float defaultValue = 0)
        {
            return IsNull(columnName) ? defaultValue : Convert.ToSingle(this[columnName]);
        }

        public void AssignValues(object[] values)
        {
            ItemList = new List<object>(values);
        }
    }
}
