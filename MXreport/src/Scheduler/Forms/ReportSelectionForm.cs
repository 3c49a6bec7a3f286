/*
 * Shows every known report as a check box, sorted by path. SetSelectedReports checks exactly the
 * reports whose Path appears in the given list and unchecks all others. GetSelectedReports returns
 * the checked ReportItem objects in list order. Items are stored as ReportItem objects, so both
 * methods cast them back.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MXreport.Types;

namespace MXreport.Scheduler.Forms
{
    /// <summary>
    /// Picks the reports of a task among the known reports (GD.Instance.ReportsDb).
    /// </summary>
    class ReportSelectionForm : Form
    {
        /// <summary>
        /// CheckOnClick toggles an item with a single click; IntegralHeight false lets the list
        /// fill the docked area exactly.
        /// </summary>
        readonly CheckedListBox lbReports = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };

        public ReportSelectionForm()
        {
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, Height = 36 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Text = "Select Reports";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(560, 400);
            Controls.AddRange(new Control[] { lbReports, buttons });
            AcceptButton = ok;
            CancelButton = cancel;
            // Sorted once here; GetSelectedReports therefore also returns its items in path order.
            foreach (ReportItem item in GD.Instance.ReportsDb.OrderBy(r => r.Path))
                lbReports.Items.Add(item);
        }

        public void SetSelectedReports(IEnumerable<string> paths)
        {
            // Every item is set, so earlier checks are cleared; paths is enumerated once per item,
            // with an exact, case-sensitive string comparison.
            for (int i = 0; i < lbReports.Items.Count; i++)
                lbReports.SetItemChecked(i, paths.Contains(((ReportItem)lbReports.Items[i]).Path));
        }

        public List<ReportItem> GetSelectedReports()
        {
            // CheckedItems follows list order, so the result is sorted by path.
            return lbReports.CheckedItems.Cast<ReportItem>().ToList();
        }
    }
}
