// Stands in for the maker's UI library (Cyronex.UI.Controls): notice bars shown above the data view.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Cyronex.UI.Controls
{
    /// <summary>A message with a "Refresh" link.</summary>
    public class RefreshPanel : UserControl
    {
        private readonly Label label = new Label { AutoSize = true, Dock = DockStyle.Left, Padding = new Padding(3, 6, 3, 6) };
        private readonly LinkLabel link = new LinkLabel { Text = "Refresh", AutoSize = true, Dock = DockStyle.Left, Padding = new Padding(3, 6, 3, 6) };

        public event EventHandler RefreshClicked;

        public RefreshPanel()
        {
            Controls.Add(link);
            Controls.Add(label);
            link.LinkClicked += (s, e) => RefreshClicked?.Invoke(this, EventArgs.Empty);
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text { get { return label.Text; } set { label.Text = value; } }

        public bool VisibleRefreshLink { get { return link.Visible; } set { link.Visible = value; } }
    }

    /// <summary>A "loading" message with a Cancel link.</summary>
    public class LoadingPanel : UserControl
    {
        public event EventHandler CancelClicked;

        public LoadingPanel()
        {
            LinkLabel cancel = new LinkLabel { Text = "Cancel", AutoSize = true, Dock = DockStyle.Left, Padding = new Padding(3, 6, 3, 6) };
            cancel.LinkClicked += (s, e) => CancelClicked?.Invoke(this, EventArgs.Empty);
            Controls.Add(cancel);
            Controls.Add(new Label { Text = "Loading data, please wait...", AutoSize = true, Dock = DockStyle.Left, Padding = new Padding(3, 6, 3, 6) });
        }
    }
}
