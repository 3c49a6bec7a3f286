/*
 * Dialog that edits the values of a template's parameter conditions for a scheduled run. The
 * caller passes the template with SetTemplate and reads the outcome from ShowDialog. Unlike
 * RunReportForm, OK carries its DialogResult directly, so it closes the dialog without checking
 * the conditions.
 */
using System.Drawing;
using System.Windows.Forms;
using MXreport.Controls;

namespace MXreport.Scheduler.Forms
{
    /// <summary>
    /// Edits the values of a template's parameter conditions for a scheduled run.
    /// </summary>
    class ReportConditionEditor : Form
    {
        /// <summary>
        /// ParametersOnly limits editing to the parameter conditions.
        /// </summary>
        readonly ConditionEditor conditions = new ConditionEditor { Dock = DockStyle.Fill, EditMode = ConditionEditor.ConditionsEditMode.ParametersOnly };

        public ReportConditionEditor()
        {
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, Height = 36 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            // Right-to-left flow puts Cancel at the far right and OK to its left.
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Text = "Report Conditions";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(560, 260);
            // The Fill editor is added first so the docked label and button bar keep their space.
            Controls.AddRange(new Control[] { conditions, new Label { Text = "Click a value to change it.", Dock = DockStyle.Top }, buttons });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public void SetTemplate(ReportTemplate template)
        {
            // The editor works on the template object it is given, so the caller keeps the
            // reference to read the values back.
            conditions.ReportTemplate = template;
        }
    }
}
