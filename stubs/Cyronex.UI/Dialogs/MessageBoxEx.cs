// Stands in for the maker's UI library (Cyronex.UI.Dialogs.MessageBoxEx): named message boxes with custom
// buttons and an "apply to all" box that makes later Show calls return the saved answer.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Cyronex.UI.Dialogs.MessageBoxEx
{
    public enum MessageBoxExIcon { None, Information, Question, Warning, Error }

    public static class MessageBoxExManager
    {
        private static readonly Dictionary<string, MessageBoxEx> boxes = new Dictionary<string, MessageBoxEx>();

        public static MessageBoxEx GetMessageBox(string name)
        {
            MessageBoxEx box;
            return boxes.TryGetValue(name, out box) ? box : null;
        }

        public static MessageBoxEx CreateMessageBox(string name)
        {
            return boxes[name] = new MessageBoxEx();
        }

        public static void DeleteMessageBox(string name)
        {
            boxes.Remove(name);
        }
    }

    public class MessageBoxEx
    {
        private readonly List<KeyValuePair<string, DialogResult>> buttons = new List<KeyValuePair<string, DialogResult>>();
        private DialogResult? savedResponse;

        public string Caption { get; set; }
        public string Text { get; set; }
        public MessageBoxExIcon Icon { get; set; }
        public string SaveResponseText { get; set; }
        public bool AllowSaveResponse { get; set; }

        public void AddButton(string text, DialogResult result)
        {
            buttons.Add(new KeyValuePair<string, DialogResult>(text, result));
        }

        /// <summary>Returns the saved answer without showing, once "apply to all" was ticked.</summary>
        public DialogResult Show()
        {
            if (savedResponse.HasValue)
                return savedResponse.Value;
            using (Form form = new Form())
            {
                form.Text = Caption;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
                FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(10) };
                Label label = new Label { Text = Text, AutoSize = true, MaximumSize = new Size(400, 0) };
                Image image = IconImage();
                if (image != null)
                {
                    label.Image = image;
                    label.ImageAlign = ContentAlignment.MiddleLeft;
                    label.Padding = new Padding(image.Width + 8, 8, 0, 8);
                }
                panel.Controls.Add(label);
                CheckBox save = new CheckBox { Text = SaveResponseText, AutoSize = true, Visible = AllowSaveResponse };
                panel.Controls.Add(save);
                FlowLayoutPanel buttonPanel = new FlowLayoutPanel { AutoSize = true };
                foreach (var b in buttons)
                    buttonPanel.Controls.Add(new Button { Text = b.Key, DialogResult = b.Value });
                if (buttons.Count == 0)
                    buttonPanel.Controls.Add(new Button { Text = "OK", DialogResult = DialogResult.OK });
                panel.Controls.Add(buttonPanel);
                form.Controls.Add(panel);
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                DialogResult result = form.ShowDialog();
                if (AllowSaveResponse && save.Checked)
                    savedResponse = result;
                return result;
            }
        }

        private Image IconImage()
        {
            switch (Icon)
            {
                case MessageBoxExIcon.Information: return SystemIcons.Information.ToBitmap();
                case MessageBoxExIcon.Question: return SystemIcons.Question.ToBitmap();
                case MessageBoxExIcon.Warning: return SystemIcons.Warning.ToBitmap();
                case MessageBoxExIcon.Error: return SystemIcons.Error.ToBitmap();
            }
            return null;
        }
    }
}
