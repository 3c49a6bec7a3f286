/*
 * Dialog that lets the user move rows of a DataTable between an available list and a chosen list,
 * then reads back the ids of the chosen rows. SetTable splits rows into UnselectedRows and
 * SelectedRows by matching the first column against the given ids. Those lists stay the full sets
 * while the two list views show them, possibly filtered. Each list view item keeps its DataRow in
 * Tag, so moving, sorting and id lookup all work through the row. Table column 0 holds the id and
 * is never shown, so view column k is table column k+1. SetTable must run before the form loads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Cyronex.Utils.DbUtils;

namespace MXreport.UI.ValueEditors
{
    public partial class ReferenceSelectionForm : Form
    {
        /// <summary>
        /// Sorts list view items by a table column read from each item's DataRow. With asNumber
        /// set, shorter strings sort first, so digit strings order numerically: "9" comes before
        /// "10", where a plain string compare would put "10" first.
        /// </summary>
        private class ListViewItemComparer : System.Collections.IComparer
        {
            int col;
            bool asNumber;

            public ListViewItemComparer()
            {
                col = 0;
            }

            public ListViewItemComparer(int column, bool asNumber)
            {
                col = column;
                this.asNumber = asNumber;
            }

            public int Compare(object x, object y)
            {
                DataRow r1 = (x as ListViewItem).Tag as DataRow;
                DataRow r2 = (y as ListViewItem).Tag as DataRow;

                string s1 = r1[col].ToString();
                string s2 = r2[col].ToString();

                int res = 0;
                if (asNumber)
                    res = s1.Length.CompareTo(s2.Length);

                if (res == 0)
                    res = string.Compare(s1, s2);
                return res;
            }
        }

        DataTable table;

        List<DataRow> SelectedRows = new List<DataRow>();
        List<DataRow> UnselectedRows = new List<DataRow>();

        public ReferenceSelectionForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rows whose id appears in selectedIds go to the chosen list and the rest to the available
        /// list; a null selectedIds leaves every row available. Width is set to the minimum here
        /// and recomputed from the column widths when the form loads.
        /// </summary>
        public void SetTable(DataTable t, long[] selectedIds)
        {
            table = t;

            lvSource.BeginUpdate();
            try
            {
                AddColumns(lvSource, t);
                AddColumns(lvDest, t);

                foreach (DataRow r in t.Rows)
                {
                    long id = r.AsLong(t.Columns[0].ColumnName);
                    if (selectedIds != null && selectedIds.Any(x => x == id))
                    {
                        SelectedRows.Add(r);
                    }
                    else
                    {
                        UnselectedRows.Add(r);
                    }
                }
                AddListViewItems(lvSource, UnselectedRows);
                AddListViewItems(lvDest, SelectedRows);

                AdjustColumnsSize();

                Width = MinimumSize.Width;
            }
            finally
            {
                lvSource.EndUpdate();
            }
        }

        private void AddListViewItems(ListView lv, IEnumerable<DataRow> rows)
        {
            lv.BeginUpdate();
            try
            {
                lv.Items.Clear();
                foreach (var r in rows)
                {
                    var itemText = new List<string>();
                    // Starts at 1 to skip the id column, matching the columns built by AddColumns.
                    // DBNull cells show as empty text.
                    for (int i = 1; i < table.Columns.Count; i++)
                    {
                        if (r[i] is DBNull)
                            itemText.Add(string.Empty);
                        else
                            itemText.Add(r[i].ToString());
                    }

                    var lvi = new ListViewItem(itemText.ToArray());
                    lvi.Tag = r;
                    lv.Items.Add(lvi);
                }
            }
            finally
            {
                lv.EndUpdate();
                UpdateRowsCount();
            }
        }

        private void AdjustColumnsSize()
        {
            lvSource.BeginUpdate();
            lvDest.BeginUpdate();

            for (int i = 0; i < lvSource.Columns.Count; i++)
            {
                // A width of -2 makes the list view fit each column to both its header and its
                // contents. The column counts match because both views were built from the same
                // table.
                lvSource.Columns[i].Width = -2;
                lvDest.Columns[i].Width = -2;
            }
            lvSource.EndUpdate();
            lvDest.EndUpdate();
        }

        private void AdjustFormSize()
        {
            int width = 0;
            for (int i = 0; i < lvSource.Columns.Count; i++)
            {
                int maxWidth = Math.Max(lvSource.Columns[i].Width, lvDest.Columns[i].Width);
                width += maxWidth;
            }

            // Fits two lists side by side, each as wide as the widest version of every column,
            // plus both panel paddings, the button strip and an 80-pixel margin.
            Width = width * 2 + pnlSource.Padding.Horizontal * 2 + pnlMoveItems.Width + 80;
            CenterToParent();
        }

        private void UpdateRowsCount()
        {
            lblSourceCount.Text = "Count: " + lvSource.Items.Count.ToString();
            lblDestCount.Text = "Count: " + lvDest.Items.Count.ToString();
        }

        private void AddColumns(ListView lv, DataTable t)
        {
            lv.Columns.Clear();
            for (int i = 1; i < t.Columns.Count; i++)
            {
                lv.Columns.Add(t.Columns[i].ColumnName);
            }
        }

        #region Operations

        /// <summary>
        /// Yields lazily from SelectedRows, so it reflects the chosen list at the moment it is
        /// enumerated, not when it is called.
        /// </summary>
        public IEnumerable<long> GetSelectedIds()
        {
            foreach (DataRow r in SelectedRows)
            {
                yield return r.AsLong(table.Columns[0].ColumnName);
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            Search(tbSourceFilter.Text);
        }

        private void Search(string text)
        {
            // Continues after the focused item and wraps to the first item after the last, so
            // repeated searches step through the matches.
            int startItemIdx = lvSource.FocusedItem == null
                ? 0
                : (lvSource.FocusedItem.Index + 1) % lvSource.Items.Count;
            ListViewItem lvi = lvSource.FindItemWithText(text, true, startItemIdx);
            if (lvi != null)
            {
                lvSource.FocusedItem = lvi;
                lvSource.EnsureVisible(lvi.Index);
            }
        }

        private void Filter(IEnumerable<DataRow> rows, ListView lv, string text)
        {
            // Empty text restores the full set. Only the view is narrowed; the backing row lists
            // never are.
            if (string.IsNullOrEmpty(text))
            {
                AddListViewItems(lv, rows);
                return;
            }

            var filteredRows = new List<DataRow>();
            foreach (var r in rows)
            {
                if (IsRowMatched(r, text))
                    filteredRows.Add(r);
            }
            AddListViewItems(lv, filteredRows);

            // Focusing and selecting the first match lets Enter in the source filter box move that
            // item straight away.
            if (lv.Items.Count > 0)
            {
                lv.FocusedItem = lv.Items[0];
                lv.Items[0].Selected = true;
            }
        }

        private bool IsRowMatched(DataRow r, string text)
        {
            // Case-insensitive substring test over string cells only, including the hidden id
            // column if it holds a string. Numeric and null cells never match.
            text = text.ToLower();
            foreach (var o in r.ItemArray)
            {
                if (o is string s && s.ToLower().Contains(text))
                    return true;
            }
            return false;
        }

        private void tbQuickSearch_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter (character 13) in the source filter moves the selected source items to the
            // chosen list.
            if (e.KeyChar == 13)
                AddSelectedItems();
        }

        private void MoveItems(ListView lvFrom, List<DataRow> rowsFrom, ListView lvTo, List<DataRow> rowsTo)
        {
            // Moves the same ListViewItem object between the views and its DataRow between the
            // backing lists, so the two stay in step and rows hidden by a filter stay on their
            // side.
            foreach (ListViewItem lvi in lvFrom.SelectedItems)
            {
                lvFrom.Items.Remove(lvi);
                lvTo.Items.Add(lvi);

                rowsFrom.Remove(lvi.Tag as DataRow);
                rowsTo.Add(lvi.Tag as DataRow);
            }

            UpdateRowsCount();
        }

        private void AddSelectedItems()
        {
            MoveItems(lvSource, UnselectedRows, lvDest, SelectedRows);
            AdjustColumnsSize();
        }

        private void RemoveSelectedItems()
        {
            MoveItems(lvDest, SelectedRows, lvSource, UnselectedRows);
            AdjustColumnsSize();
        }

        #endregion

        #region Events

        private void btnAdd_Click(object sender, EventArgs e)
        {
            AddSelectedItems();
        }

        private void tbSourceFilter_KeyUp(object sender, KeyEventArgs e)
        {
            Filter(UnselectedRows, lvSource, tbSourceFilter.Text);
        }

        private void tbDestFilter_KeyUp(object sender, KeyEventArgs e)
        {
            Filter(SelectedRows, lvDest, tbDestFilter.Text);
        }

        private void ListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // View columns leave out the id column, hence the offset of one. A column whose name
            // contains "Ext" is sorted with the length-first numeric order.
            int columnIdx = e.Column + 1;
            bool asNumber = false;
            if (table.Columns[columnIdx].ColumnName.Contains("Ext"))
                asNumber = true;
            (sender as ListView).ListViewItemSorter = new ListViewItemComparer(columnIdx, asNumber);
        }

        private void lvSource_DoubleClick(object sender, EventArgs e)
        {
            AddSelectedItems();
        }

        private void lvDest_DoubleClick(object sender, EventArgs e)
        {
            RemoveSelectedItems();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            RemoveSelectedItems();
        }

        private void SelectAllItems(ListView listView)
        {
            foreach (ListViewItem item in listView.Items)
                item.Selected = true;
        }

        private void btnAddAll_Click(object sender, EventArgs e)
        {
            // Selects every visible item first, so when a filter is applied only the rows shown
            // are moved.
            SelectAllItems(this.lvSource);
            AddSelectedItems();
        }

        private void btnRemoveAll_Click(object sender, EventArgs e)
        {
            SelectAllItems(this.lvDest);
            RemoveSelectedItems();
        }

        private void ReferenceSelectionForm_Load(object sender, EventArgs e)
        {
            AdjustFormSize();
        }

        #endregion
    }
}
