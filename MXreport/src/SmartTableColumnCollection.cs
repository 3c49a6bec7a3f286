/*
 * Wraps the column collection of a SmartTable's SchemaTable so that each add, insert or remove
 * made through this class raises the internal CollectionChanged event with the column, its
 * position and the action. Lookups, counts and enumeration pass straight through to
 * SchemaTable.Columns. Changes made directly on SchemaTable.Columns raise no event here.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace MXreport {
    /// <summary>
    /// For removals ColumnIndex is the position the column held before it was removed.
    /// </summary>
    public class SmartColumnChangedEventArgs : System.EventArgs {
        public System.Data.DataColumn Column { get; private set; }
        public int ColumnIndex { get; private set; }
        public System.ComponentModel.CollectionChangeAction Action { get; private set; }

        internal SmartColumnChangedEventArgs( DataColumn column, int columnIndex, System.ComponentModel.CollectionChangeAction action ) {
            Column = column;
            ColumnIndex = columnIndex;
            Action = action;
        }
    }

    public class SmartColumnCollection : IEnumerable<DataColumn> {
        private SmartTable table;

        internal event System.EventHandler<SmartColumnChangedEventArgs> CollectionChanged;

        /// <summary>
        /// With no subscribers the change still happens and no event is raised.
        /// </summary>
        private void OnCollectionChanged( DataColumn column, int columnIndex, System.ComponentModel.CollectionChangeAction action ) {
            if ( CollectionChanged != null ) {
                CollectionChanged( this, new SmartColumnChangedEventArgs( column, columnIndex, action ) );
            }
        }

        internal SmartColumnCollection(SmartTable table){
            this.table = table;
        }

        public DataColumn Add() {
            DataColumn column = table.SchemaTable.Columns.Add();
            OnCollectionChanged( column, column.Ordinal, System.ComponentModel.CollectionChangeAction.Add );
            return column;
        }

        public void Add(DataColumn column) {
            table.SchemaTable.Columns.Add(column);
            OnCollectionChanged( column, column.Ordinal, System.ComponentModel.CollectionChangeAction.Add );
        }

        /// <summary>
        /// The column is first appended and then moved with SetOrdinal, so the event reports the
        /// requested index; for example, with columns A, B, C, inserting D at 1 appends it at
        /// ordinal 3, then shifts it to give A, D, B, C with index 1.
        /// </summary>
        public void Insert(DataColumn column, int index) {
            table.SchemaTable.Columns.Add(column);
            column.SetOrdinal(index);
            OnCollectionChanged( column, index, System.ComponentModel.CollectionChangeAction.Add );
        }

        public DataColumn Add(string name, System.Type dataType) {
            DataColumn column = table.SchemaTable.Columns.Add(name, dataType);
            OnCollectionChanged( column, column.Ordinal, System.ComponentModel.CollectionChangeAction.Add );
            return column;
        }

        public DataColumn Add(string name) {
            DataColumn column = table.SchemaTable.Columns.Add(name);
            OnCollectionChanged( column, column.Ordinal, System.ComponentModel.CollectionChangeAction.Add );
            return column;
        }

        /// <summary>
        /// The ordinal is read before removal because a removed column no longer holds its table
        /// position.
        /// </summary>
        public void Remove(DataColumn column) {
            int ordinal = column.Ordinal;
            table.SchemaTable.Columns.Remove(column);
            OnCollectionChanged( column, ordinal, System.ComponentModel.CollectionChangeAction.Remove );
        }

        /// <summary>
        /// The index check lets a missing name raise SmartColumnNotFoundException, and the column
        /// is fetched before removal so the event can still carry it.
        /// </summary>
        public void Remove(string name) {
            int ordinal = table.SchemaTable.Columns.IndexOf( name );
            if ( ordinal == -1 ) {
                throw new SmartColumnNotFoundException( name );
            }
            DataColumn column = table.SchemaTable.Columns[name];
            table.SchemaTable.Columns.Remove(name);
            OnCollectionChanged( column, ordinal, System.ComponentModel.CollectionChangeAction.Remove );
        }

        /// <summary>
        /// The column is read before removal so the event can pass it along with the index it
        /// occupied.
        /// </summary>
        public void RemoveAt(int index) {
            DataColumn column = table.SchemaTable.Columns[index];
            table.SchemaTable.Columns.RemoveAt(index);
            OnCollectionChanged( column, index, System.ComponentModel.CollectionChangeAction.Remove );
        }

        public int IndexOf(string name) {
            return table.SchemaTable.Columns.IndexOf(name);
        }

        public int IndexOf(DataColumn column) {
            return table.SchemaTable.Columns.IndexOf(column);
        }

        public int Count {
            get { return table.SchemaTable.Columns.Count; }
        }

        /// <summary>
        /// An unknown name yields null from the underlying collection rather than an exception.
        /// </summary>
        public DataColumn this[string columnName] {
            get { return table.SchemaTable.Columns[columnName]; }
        }

        public DataColumn this[int index] {
            get { return table.SchemaTable.Columns[index]; }
        }

        /// <summary>
        /// Each column goes through Add and raises its own event in array order, so a failure
        /// partway leaves the earlier columns added.
        /// </summary>
        public void AddRange(DataColumn[] columns) {
            foreach(DataColumn column in columns) {
                Add(column);
            }
        }

        /// <summary>
        /// Iterates lazily over the live collection, so changing columns during enumeration affects
        /// the loop.
        /// </summary>
        public IEnumerator<DataColumn> GetEnumerator() {
            foreach (DataColumn column  in table.SchemaTable.Columns) {
                yield return column;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return table.SchemaTable.Columns.GetEnumerator();
        }
    }
}
