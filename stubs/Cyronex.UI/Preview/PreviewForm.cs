// Stands in for the maker's UI library (Cyronex.UI.Preview.PreviewForm): a document window hosting
// FastReport's preview of a prepared report.
using System.Windows.Forms;
using Cyronex.UI.Docking;

namespace Cyronex.UI.Preview
{
    public class PreviewForm : DockContent
    {
        public PreviewForm()
        {
            PreviewControl = new FastReport.Preview.PreviewControl { Dock = DockStyle.Fill };
            Controls.Add(PreviewControl);
            ClientSize = new System.Drawing.Size(800, 600);
        }

        public FastReport.Preview.PreviewControl PreviewControl { get; private set; }
    }
}
