using System.Windows.Forms;

namespace MXreport.Controls
{
	/// <summary>
	/// A list box painted through a back buffer, so owner-drawn items do not flicker on redraw.
	/// </summary>
	public class FlickerlessListBox : ListBox
	{
		public FlickerlessListBox()
		{
			DoubleBuffered = true;
		}
	}
}
