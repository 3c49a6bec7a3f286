using System.Linq;
using System.Windows.Forms;
using MXreport.UI.TemplateElements;
using MXreport.UI.ValueEditors;

namespace MXreport.ValueEditors
{
    /// <summary>
    /// Read-only text of the picked references and a "..." button that opens the selection dialog
    /// over the auxiliary list's table.
    /// </summary>
    public class ReferencePickerControl : UserControl
    {
        readonly TextBox text = new TextBox { ReadOnly = true, Dock = DockStyle.Fill };
        readonly Button popup = new Button { Text = "...", Width = 24, Dock = DockStyle.Right };

        public ReferencePickerControl()
        {
            Controls.Add(text);
            Controls.Add(popup);
            Height = text.Height;
            popup.Click += (s, e) => ShowPopup();
        }

        public long[] SelectedIds { get; set; }
        public AuxiliaryList Data { get; set; }
        public bool EnablePopup { get { return popup.Enabled; } set { popup.Enabled = value; } }
        // The flag as set: popup.Visible reads false while the control is not shown yet.
        bool popupButtonVisible = true;
        public bool PopupButtonVisible { get { return popupButtonVisible; } set { popup.Visible = popupButtonVisible = value; } }
        public override string Text { get { return text.Text; } set { text.Text = value; } }

        void ShowPopup()
        {
            if (Data == null)
                return;
            using (var form = new ReferenceSelectionForm())
            {
                form.SetTable(Data.Table, SelectedIds);
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
                SelectedIds = form.GetSelectedIds().ToArray();
                Text = Data.GetDisplayText(SelectedIds);
            }
        }
    }
}
