using System;
using System.Runtime.InteropServices;

namespace Cyronex.Win32
{
  /// <summary>
  /// user32 window messages. Where user32 is missing (Mono on Linux) the calls do nothing that
  /// could reach another program: RegisterWindowMessage gives a fixed id of the registered-message
  /// range and PostMessage returns false.
  /// </summary>
  public static class API
  {
    [DllImport("user32.dll", EntryPoint = "RegisterWindowMessage", CharSet = CharSet.Unicode)]
    private static extern int RegisterWindowMessageNative(string name);

    [DllImport("user32.dll", EntryPoint = "PostMessage")]
    private static extern bool PostMessageNative(IntPtr hWnd, int msg, int wParam, int lParam);

    /// <summary>
    /// The id of the named message, the same in every program.
    /// </summary>
    public static int RegisterWindowMessage(string name)
    {
      try
      {
        return RegisterWindowMessageNative(name);
      }
      catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
      {
        return 0xC000 + (int)(Convert.ToUInt32(Utils.Crc32.Compute(name), 16) % 0x4000);
      }
    }

    /// <summary>
    /// Posts the message (hWnd 0xFFFF: to every top-level window); false when it was not posted.
    /// </summary>
    public static bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam)
    {
      try
      {
        return PostMessageNative(hWnd, msg, wParam, lParam);
      }
      catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
      {
        return false;
      }
    }
  }
}
