/*
 * Column property panel for editing bucket intervals (From, To, Title) in a grid. LoadData copies
 * the extender's intervals into editingIntervals, and every add or remove changes that copy and
 * then calls RefreshGrid to rebind it and update which controls are enabled. SaveData clamps the
 * copy and hands a fresh clone to the extender, so edits reach the column only when SaveData runs.
 */
using MXreport.ReportDataView;
using System;
using System.Windows.Forms;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    /// <summary>
    /// This control allows editing of intervals.
    /// Columns that use this property must have an ActionWithinExtender
    /// </summary>
    public partial class IntervalsEditorProperty : MXreport.ReportDataView.BaseColumnProperty
    {
        public IntervalsEditorProperty()
        {
            InitializeComponent();
            dgvIntervals.AutoGenerateColumns = false;
            dgvIntervals.RowTemplate.Height = 18;
        }

        ActionWithinExtender extender
        {
            get { return this.ReportColumn.Extender as ActionWithinExtender; }
        }

        // intervals on the grid
        BucketIntervalCollection editingIntervals;

        internal override RefreshMethod SaveData()
        {
            //make sure all ends are not less than start
            foreach (BucketInterval interval in editingIntervals)
            {
                // An inverted interval is collapsed rather than rejected: Start 100 with End 50 is
                // saved as 100 to 100.
                if (interval.End < interval.Start)
                {
                    interval.End = interval.Start;
                }
            }
            // A clone is stored so that later grid edits cannot change the saved intervals.
            extender.Intervals = editingIntervals.Clone();
            return RefreshMethod.ThisColumn;
        }

        internal override void LoadData()
        {
            editingIntervals = extender.Intervals.Clone();  
            RefreshGrid();
        }
        #region Helper Methods

        /// <summary>
        /// Returns selected row on the grid as Interval. If no row selected, returns null
        /// </summary>
        BucketInterval SelectedInterval
        {
            get
            {
                if (dgvIntervals.CurrentRow != null)
                {
                    return dgvIntervals.CurrentRow.DataBoundItem as BucketInterval;
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    // Every row is scanned and the current cell is moved to column 0 of a matching
                    // row, so if the same object appears twice the last match wins; null leaves
                    // the selection unchanged.
                    foreach(DataGridViewRow row in dgvIntervals.Rows)
                    {
                        if ((row.DataBoundItem as BucketInterval) == value)
                        {
                            dgvIntervals.CurrentCell = dgvIntervals.Rows[row.Index].Cells[0];
                        }
                    }
                }
            }
        }

        BucketInterval LastInterval
        {
            get
            {
                // DataGridViewElementStates.None matches any row, so this is the last row in the
                // grid, or -1 when it is empty.
                var index = dgvIntervals.Rows.GetLastRow(DataGridViewElementStates.None);
                if (index != -1)
                {
                    return dgvIntervals.Rows[index].DataBoundItem as BucketInterval;
                }
                return null;
            }
        }

        #endregion

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddNewInterval();
        }

        private void AddNewInterval()
        {
            var newInterval = new BucketInterval();
            //if there are some intervals, lets set the start of current to be 
            //end of last plus one
            if (LastInterval != null && LastInterval.End != int.MaxValue)
            {
                newInterval.Start = LastInterval.End + 1;
            }
            newInterval.End = newInterval.Start + 59;
            editingIntervals.Add(newInterval);
            RefreshGrid();
        }

        private void RefreshGrid()
        {
            var pos = dgvIntervals.CurrentCellAddress;
            // Assigning the same collection object again would not rebind, so DataSource is
            // cleared first to make the grid reread editingIntervals.
            dgvIntervals.DataSource = null;
            dgvIntervals.DataSource = editingIntervals;
            // The previous cell position is clamped to the new row count. After removing row 2 of
            // three, the current row becomes 1. When no cell was current, X of -1 becomes 0. With
            // no rows left, no cell is set.
            if (pos.Y > dgvIntervals.Rows.Count - 1)
            {
                pos.Y = dgvIntervals.Rows.Count - 1;
            }
            if (pos.X < 0)
            {
                pos.X = 0;
            }
            if (dgvIntervals.Rows.Count > 0 && pos.Y >= 0)
            {
                dgvIntervals.CurrentCell = dgvIntervals.Rows[pos.Y].Cells[pos.X];
            }
            dgvIntervals.Refresh();
            EnDisableControls();
        }

        private void llRemove_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            RemoveSelectedInterval();
        }

        private void RemoveSelectedInterval()
        {
            if (SelectedInterval != null)
            {
                editingIntervals.Remove(SelectedInterval);
                RefreshGrid();
            }
        }

        private void EnDisableControls()
        {
            // Adding stops at six intervals and removing stops at one. The hidden link labels are
            // kept in step with the buttons, which call the same methods.
            llAdd.Enabled = editingIntervals.Count < 6;
            llRemove.Enabled = editingIntervals.Count > 1;
            btnAddInterval.Enabled = editingIntervals.Count < 6;
            btnRemoveInterval.Enabled = editingIntervals.Count > 1;
        }

        private void btnAddInterval_Click(object sender, EventArgs e)
        {
            AddNewInterval();
        }

        private void btnRemoveInterval_Click(object sender, EventArgs e)
        {
            RemoveSelectedInterval();
        }
    }
}
