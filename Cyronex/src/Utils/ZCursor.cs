using System.Collections.Generic;
using System.Windows.Forms;

namespace Cyronex.Utils
{
  /// <summary>
  /// The application's wait cursor. ShowWait/Restore pairs nest: each Restore brings back the
  /// cursor its ShowWait replaced.
  /// </summary>
  public class ZCursor
  {
    public static ZCursor Instance { get; } = new ZCursor();

    private readonly Stack<Cursor> saved = new Stack<Cursor>();

    public void ShowWait()
    {
      saved.Push(Cursor.Current);
      Cursor.Current = Cursors.WaitCursor;
    }

    public void Restore()
    {
      Cursor.Current = saved.Count > 0 ? saved.Pop() : Cursors.Default;
    }
  }
}
