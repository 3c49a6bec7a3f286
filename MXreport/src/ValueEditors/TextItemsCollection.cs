using System.Windows.Forms;

namespace MXreport.ValueEditors
{
    /// <summary>
    /// Text box for a list of items; the items are separated by commas, e.g. "101, 102, 205".
    /// </summary>
    public class TextItemsCollection : TextBox
    {
    }
}
