/*
 * Collects a problem report and saves it as a folder. The user types a description, then Send asks
 * for a parent folder and builds a timestamped subfolder name. CollectBugInfo pairs the
 * description with the folders to copy, and a FolderBugSender writes everything into that
 * subfolder. A failure is logged and shown, and the dialog stays open. A success shows the saved
 * path and closes the dialog with OK.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Cyronex.Utils.Logger;
using MXreport.Types;

namespace MXreport.BugReport
{
    /// <summary>
    /// Tools › Report a problem…: the user describes the problem; the description, the logs, the
    /// report templates and the settings files are saved as a folder for support.
    /// </summary>
    class BugReportForm : Form
    {
        readonly TextBox description = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };

        public BugReportForm()
        {
            Label prompt = new Label { Text = "Describe the problem (what you did, what happened, what you expected):", Dock = DockStyle.Top, Height = 24 };
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Bottom, Height = 36 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            // This button has no DialogResult, so clicking it closes the dialog only when Send
            // sets one after a successful save.
            Button send = new Button { Text = "Save Report..." , AutoSize = true };
            send.Click += (s, e) => Send();
            buttons.Controls.AddRange(new Control[] { cancel, send });
            Text = "Report a Problem";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(560, 320);
            // The Fill text box is added first so WinForms docks the bottom buttons and the top
            // label before it. The text box then fills only the space left between them.
            Controls.AddRange(new Control[] { description, prompt, buttons });
            CancelButton = cancel;
        }

        /// <summary>What goes with the description: the logs, the report templates and the data folder's own files.</summary>
        BugInfo CollectBugInfo()
        {
            // The description is read at save time, so the text as it stands when the user clicks
            // is saved. An empty box gives an empty Description.txt.
            BugInfo info = new BugInfo { Description = description.Text };
            info.Folders.Add(new DirInfo(Logger.LogPath, "Logs", "*.log"));
            info.Folders.Add(new DirInfo(GlobalConstants.RootReportsPath, "Reports", "*.*", true));
            info.Folders.Add(new DirInfo(GlobalConstants.ApplicationDataPath, "Data"));
            return info;
        }

        void Send()
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog { Description = "Folder to save the problem report in" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // The timestamp keeps repeated reports apart in one parent folder, e.g. saving at
                // 14:05:09 gives a name ending in "14-05-09". Hyphens replace colons, which
                // Windows folder names do not allow.
                string folder = Path.Combine(dialog.SelectedPath, "MXreport problem report " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
                try
                {
                    // Building and sending are both inside the try, so an IO failure such as a
                    // denied or full folder is caught here.
                    IBugSender sender = new FolderBugSender(folder);
                    sender.Send(CollectBugInfo());
                }
                catch (Exception ex)
                {
                    Logger.Error("Problem report not saved: " + ex.Message);
                    MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Returning before DialogResult is set keeps the dialog open so the user can
                    // choose another folder. Files already written are left in place.
                    return;
                }
                MessageBox.Show("The problem report was saved to:\r\n" + folder + "\r\n\r\nPlease send it to your support.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The form closes only after the saved path has been shown.
                DialogResult = DialogResult.OK;
            }
        }
    }
}
