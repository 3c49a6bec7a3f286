using System.Drawing;
using System.Windows.Forms;

namespace MXreport
{
    /// <summary>
    /// The borderless tooltip window the report manager shows over a hovered report.
    /// </summary>
    class ReportInfoForm : Form
    {
        readonly Label label = new Label { AutoSize = true, Padding = new Padding(6), BackColor = SystemColors.Info, ForeColor = SystemColors.InfoText };

        public ReportInfoForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = SystemColors.Info;
            Controls.Add(label);
        }

        public string Info
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        // The window must not take the focus from the tree under the mouse.
        protected override bool ShowWithoutActivation => true;
    }
}
