/*
 * Runs a saved template. It first shows a dialog for the template's parameter conditions, but only
 * when the template has any. It then retrieves the data, builds the report into a new preview form
 * and docks that form. The dialog edits the same template object that ReportBuilder later
 * receives. A cancelled dialog returns false and builds nothing. A failed retrieval or build
 * disposes the unshown preview and also returns false.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cyronex.UI.Docking;
using Cyronex.UI.Preview;
using Cyronex.Utils;
using MXreport.Controls;

namespace MXreport
{
    /// <summary>
    /// Runs a template: asks the values of its parameter conditions, builds the report and shows
    /// the preview docked in the main window.
    /// </summary>
    class RunReportForm : Form
    {
        readonly ReportTemplate template;

        /// <summary>
        /// Private: only RunReport creates the dialog.
        /// </summary>
        RunReportForm(ReportTemplate template)
        {
            this.template = template;
            ConditionEditor conditions = new ConditionEditor { Dock = DockStyle.Fill, EditMode = ConditionEditor.ConditionsEditMode.ParametersOnly };
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, Height = 36 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            // Run has no DialogResult, so a click closes the dialog only when its handler sets OK.
            Button run = new Button { Text = "Run Report" };
            run.Click += (s, e) =>
            {
                // While the template reports errors, the dialog stays open after the warning.
                if (template.HasErrors())
                    MessageBox.Show("Please, specify report conditions.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    DialogResult = DialogResult.OK;
            };
            // With right-to-left flow, Cancel, added first, sits at the far right and Run sits to
            // its left.
            buttons.Controls.AddRange(new Control[] { cancel, run });
            Text = "Run Report - " + template.Name;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(560, 260);
            // The Fill editor comes first in the collection, so the bottom buttons and top label
            // are docked before it and it takes the remaining space.
            Controls.AddRange(new Control[] { conditions, new Label { Text = "Click a value to change it.", Dock = DockStyle.Top }, buttons });
            // Enter goes through Run's error check; Esc closes with Cancel.
            AcceptButton = run;
            CancelButton = cancel;
            conditions.ReportTemplate = template;
        }

        /// <summary>
        /// Loads the template at templatePath, asks its parameter values (if it has any), retrieves
        /// the data and shows the preview in dock. Returns whether a preview was shown.
        /// </summary>
        public static bool RunReport(string templatePath, DockPanel dock)
        {
            ReportTemplate template = ReportTemplate.CreateFromFile(templatePath, GD.Instance.Schema);
            // Without parameter conditions the dialog is skipped and the report is built at once.
            if (template.GetParameterConditions().Any())
                using (RunReportForm form = new RunReportForm(template))
                    if (form.ShowDialog() != DialogResult.OK)
                        return false;

            // The preview exists before building because the builder renders into its
            // PreviewControl.
            PreviewForm preview = new PreviewForm { Text = template.Name, Tag = template };
            // The finally block restores the cursor even when retrieval or building throws.
            ZCursor.Instance.ShowWait();
            try
            {
                ReportBuilder builder = new ReportBuilder(template) { PreviewControl = preview.PreviewControl };
                // Short-circuit: the preview is not built when retrieval fails.
                if (!builder.RetrieveDataFromDB() || !builder.BuildReportPreview())
                {
                    preview.Dispose();
                    return false;
                }
            }
            finally
            {
                ZCursor.Instance.Restore();
            }
            preview.PreviewControl.Report.FileName = template.Name;
            // Shown only after a successful build.
            preview.Show(dock);
            return true;
        }
    }
}
