// Stands in for the maker's UI library (Cyronex.UI.Dialogs): a one-line input dialog and an error box.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cyronex.UI.Dialogs
{
    public static class InputBox
    {
        /// <summary>
        /// Asks for a line of text. OK is accepted only when the text is not empty and validate (if
        /// any) returns true; returns null on Cancel.
        /// </summary>
        public static string Show(string caption, string prompt, string defaultValue, Func<string, bool> validate)
        {
            using (Form form = new Form())
            {
                Label label = new Label { Text = prompt, AutoSize = true, Location = new Point(9, 9) };
                TextBox box = new TextBox { Text = defaultValue, Location = new Point(12, 30), Width = 320 };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(176, 62) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(257, 62) };
                form.Text = caption;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
                form.ClientSize = new Size(344, 97);
                form.Controls.AddRange(new Control[] { label, box, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                form.FormClosing += (s, e) =>
                {
                    if (form.DialogResult == DialogResult.OK)
                        e.Cancel = box.Text.Trim().Length == 0 || (validate != null && !validate(box.Text));
                };
                return form.ShowDialog() == DialogResult.OK ? box.Text : null;
            }
        }
    }

    public static class ErrorMessageBox
    {
        public static void Show(string message)
        {
            MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
