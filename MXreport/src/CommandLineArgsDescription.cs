/*
 * Read-only monospaced viewer for a help text. Description writes straight into the unwrapped,
 * scrollable text box, and the OK button docked at the bottom closes the form on Enter or Esc.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MXreport
{
    /// <summary>
    /// Shows the command-line help (Help › Command Line Arguments…, or --help at start) read-only.
    /// </summary>
    class CommandLineArgsDescription : Form
    {
        readonly TextBox text = new TextBox
        {
            Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false,
            Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9)
        };

        public CommandLineArgsDescription()
        {
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Text = "Command Line Arguments";
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(720, 480);
            Controls.AddRange(new Control[] { text, ok });
            AcceptButton = CancelButton = ok;
        }

        public string Description
        {
            get { return text.Text; }
            // Calling Select marks the selection as set, so the box does not select all its text
            // when it first gets focus. The caret stays at the start.
            set { text.Text = value; text.Select(0, 0); }
        }
    }
}
