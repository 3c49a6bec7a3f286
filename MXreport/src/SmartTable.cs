/*
 * Supports row lists and multi-column row ordering for SmartTable. SmartRowCollection makes each
 * row it adds point back to the owning table. SmartRowComparer turns a comma-separated list of
 * column names into column indexes, then compares, equates and hashes rows on those columns. Null
 * and DBNull are treated alike in both.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace MXreport 
{
    public class SmartRowCollection : List<SmartRow>
    {
        SmartTable table;

        public SmartRowCollection(SmartTable table)
            : base()
        { this.table = table; }

        /// <summary>
        /// These Add, AddRange and InsertAt members hide the List members rather than override
        /// them. Calls made through a List&lt;SmartRow&gt; reference skip setting Table.
        /// </summary>
        public SmartRow Add(SmartRow row)
        {
            row.Table = table;
            base.Add(row);
            return row;
        }

        public void AddRange(IEnumerable<SmartRow> rows)
        {
            foreach (var r in rows) r.Table = table;
            base.AddRange(rows);
        }

        public void InsertAt(SmartRow row, int pos)
        {
            row.Table = table;
            base.Insert(pos, row);
        }

        public SmartRow Add(object[] values)
        {
            return Add(new SmartRow(table, values));
        }

        public SmartRow Add(List<object> values)
        {
            return Add(new SmartRow(table, values));
        }

        public void Delete(int index)
        {
            RemoveAt(index);
        }
    }

    public class SmartRowComparer : IComparer<SmartRow>, IEqualityComparer<SmartRow>
    {
        /// <summary>
        /// Column indexes used to compare and check for equality rows
        /// </summary>
        List<int> sortingColumns = new List<int>();

        /// <summary>
        /// Initializes SmartRowComparer object
        /// </summary>
        /// <param name="table">SmartTable on which sorting will be performed</param>
        /// <param name="columns">Columns combination on which sorting will be performed</param>
        public SmartRowComparer(SmartTable table, string columns)
        {
            // Names are split on commas without trimming, so "A, B" looks up " B". An unknown name
            // throws SmartColumnNotFoundException.
            foreach (var c in columns.Split(','))
            {
                int index = table.Columns.IndexOf(c);
                if (index == -1)
                    throw new SmartColumnNotFoundException(c);
                sortingColumns.Add(index);
            }
        }

        public static bool ColumnsEqual(object A, object B)
        {
            // Unlike IsNull, this keeps null and DBNull distinct: null compared with DBNull
            // returns false.
            if (A == null && B == null)
                return true;
            if (A == null || B == null)
                return false;
            if (A == System.DBNull.Value && B == System.DBNull.Value)
                return true;
            if (A == System.DBNull.Value || B == System.DBNull.Value)
                return false;
            return A.Equals(B);
        }

        public static bool IsNull(object o)
        {
            return o == null || o == System.DBNull.Value;
        }

        #region IComparer<SmartRow> Members

        public int Compare(SmartRow x, SmartRow y)
        {
            foreach (int c in sortingColumns)
            {
                // Null or DBNull sorts before any value. When both are null, the next column
                // decides.
                if (IsNull(x[c]) && !IsNull(y[c]))
                    return -1;
                if(IsNull(y[c]) && !IsNull(x[c]))
                    return 1;
                // A column whose x value is not IComparable is skipped and has no effect on the
                // order.
                if (x[c] is IComparable)
                {
                    int result = (x[c] as IComparable).CompareTo(y[c]);
                    if (result != 0)
                        return result;
                }
            }
            return 0;
        }
        #endregion

        #region IEqualityComparer<SmartRow> Members

        /// <summary>
        /// Two nulls count as equal, matching Compare and GetHashCode.
        /// </summary>
        public bool Equals(SmartRow x, SmartRow y)
        {
            foreach (int c in sortingColumns)
                if (IsNull(x[c]) != IsNull(y[c]) || 
                    !IsNull(y[c]) && !IsNull(x[c]) && !x[c].Equals(y[c]))
                        return false;
            return true;
        }

        public int GetHashCode(SmartRow obj)
        {
            int result = 0;
            foreach (int c in sortingColumns)
                if (!IsNull(obj[c]))
                    result ^= c + 0x7FFF ^ obj[c].GetHashCode();
            return result;
        }
        #endregion
    }

    public class SmartColumnNotFoundException : System.ApplicationException
    {
        public SmartColumnNotFoundException(string columnName)
            : base(String.Format("Column: {0} not found in the collection", columnName))
        {
        }
    }
}
