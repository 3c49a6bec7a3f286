using System.Windows.Forms;

namespace MXreport
{
    /// <summary>
    /// A docked form with its own toolbar, which the main window merges into its toolbar while the
    /// form is the active MDI child.
    /// </summary>
    public interface IToolStripForm
    {
        ToolStrip MainToolStrip();
    }
}
