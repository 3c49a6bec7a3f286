/*
 * Dialog that creates a new template file. The constructor lists the report types that have a base
 * template and pass IsVisible, and preselects the first. OK runs CreateTemplate, which checks that
 * a type is picked and that the cleaned name is not empty. It then refuses a name whose file
 * already exists, saves a clone of the type's base template, and closes with OK. Any refusal
 * leaves the dialog open for another try. DefaultPath should be set before OK, as it is the start
 * of the saved path.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyronex.Utils;
using MXreport.TemplateElements;
using MXreport.Types;

namespace MXreport
{
    /// <summary>
    /// New Template…: the user picks a report type the licence shows and a name; the type's base
    /// template is saved under that name in DefaultPath and returned as ReportTemplate.
    /// </summary>
    class CreateTemplateForm : Form
    {
        readonly ComboBox types = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, 12), Width = 260, DisplayMember = "Name" };
        readonly TextBox name = new TextBox { Location = new Point(100, 44), Width = 260, Text = "New Report" };

        public CreateTemplateForm()
        {
            // The OK button has no DialogResult, so Enter or a click closes the dialog only when
            // CreateTemplate succeeds.
            Button ok = new Button { Text = "OK", Location = new Point(204, 80) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(285, 80) };
            ok.Click += (s, e) => CreateTemplate();
            Text = "New Template";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(372, 115);
            Controls.AddRange(new Control[] {
                new Label { Text = "Report type:", Location = new Point(12, 15), AutoSize = true }, types,
                new Label { Text = "Name:", Location = new Point(12, 47), AutoSize = true }, name, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            // Types without a base template are left out, since CreateTemplate clones one. An
            // empty list leaves nothing selected, which gives the licence message on OK.
            types.Items.AddRange(GD.Instance.Schema.ReportTypes.Where(t => t.BaseTemplate != null && t.IsVisible()).ToArray());
            if (types.Items.Count > 0)
                types.SelectedIndex = 0;
        }

        /// <summary>The folder the new template is saved in.</summary>
        public string DefaultPath { get; set; }

        /// <summary>The saved new template, set on OK.</summary>
        public ReportTemplate ReportTemplate { get; private set; }

        void CreateTemplate()
        {
            ReportTemplateType type = types.SelectedItem as ReportTemplateType;
            // The name is trimmed first so leading and trailing spaces do not reach the file name.
            string fileName = name.Text.Trim().MakeValidFileName();
            if (type == null || fileName.Length == 0)
            {
                MessageBox.Show(type == null ? "You do not have license to create reports." : "Please, enter the report name.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // With DefaultPath C:\Reports and name Daily, this gives C:\Reports\Daily followed by
            // the template extension.
            string path = DefaultPath + "\\" + fileName + GlobalConstants.ReportTemplateExt;
            if (File.Exists(path))
            {
                MessageBox.Show("Report with that name already exists. Please try another one.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The type's base template object itself is neither saved nor handed out; only its
            // clone is.
            ReportTemplate template = type.BaseTemplate.Clone();
            template.SaveAs(path, true);
            // ReportTemplate is set only after SaveAs returns. If saving throws, the exception
            // leaves the handler and ReportTemplate stays null.
            ReportTemplate = template;
            DialogResult = DialogResult.OK;
        }
    }
}
