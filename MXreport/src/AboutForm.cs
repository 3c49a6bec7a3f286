/*
 * Builds a fixed-size About dialog in code: one auto-sized label holding the version, connection,
 * versions and licence text, and an OK button in the bottom-right corner.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MXreport
{
    /// <summary>
    /// Help › About: the program version, the connection in use and the state of the licence.
    /// </summary>
    class AboutForm : Form
    {
        public AboutForm()
        {
            var cm = GD.Instance.ConnectionManager;
            // The text is formatted once, when the form is built, so it shows the connection
            // values as they were when the dialog was opened.
            Label info = new Label
            {
                AutoSize = true,
                Location = new Point(12, 12),
                Text = string.Format("MXreport\r\nVersion {0}\r\n\r\nConnection: {1}\r\nMX version: {2}\r\nDatabase version: {3}\r\n\r\nLicense: {4}",
                    GD.AssemblyVersion, cm.MxConnection, cm.MxVersion, cm.DbVersion, cm.LicenseValidationMessage)
            };
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Text = "About MXreport";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(420, 190);
            // Placed after ClientSize is set, so the button sits 12 px in from the bottom-right
            // corner; with the default 75×23 button that is (333, 155).
            ok.Location = new Point(ClientSize.Width - ok.Width - 12, ClientSize.Height - ok.Height - 12);
            Controls.AddRange(new Control[] { info, ok });
            AcceptButton = CancelButton = ok;
        }
    }
}
