using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace Cyronex.Utils.Logger
{
  /// <summary>
  /// Writes timestamped lines to a daily log file under LogPath.
  /// </summary>
  public static class Logger
  {
    private static readonly object sync = new object();
    private static string logPath;

    /// <summary>
    /// The log folder, ending in a directory separator; callers append file names to it.
    /// </summary>
    public static string LogPath
    {
      get
      {
        if (logPath == null)
        {
          string dir = Environment.GetEnvironmentVariable("MXREPORT_LOG_DIR");
          if (string.IsNullOrEmpty(dir))
            dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Cyronex", "Logs");
          Directory.CreateDirectory(dir);
          logPath = dir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? dir : dir + Path.DirectorySeparatorChar;
        }
        return logPath;
      }
    }

    public static string LogFile => LogPath + Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName) + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log";

    public static void Info(string msg, [CallerMemberName] string method = "") => Write("INFO", msg, method);
    public static void Warning(string msg, [CallerMemberName] string method = "") => Write("WARN", msg, method);
    public static void Error(string msg, [CallerMemberName] string method = "") => Write("ERROR", msg, method);
    public static void Trace(string msg, [CallerMemberName] string method = "") => Write("TRACE", msg, method);
    public static void Fatal(string msg, [CallerMemberName] string method = "") => Write("FATAL", msg, method);

    /// <summary>
    /// Logs the error and, when asked, throws it as an exception.
    /// </summary>
    public static void Error(string msg, bool throwException)
    {
      Write("ERROR", msg, "");
      if (throwException)
        throw new Exception(msg);
    }

    /// <summary>
    /// Logs the entry into the calling method.
    /// </summary>
    public static void Log([CallerMemberName] string method = "") => Write("TRACE", "enter", method);

    /// <summary>
    /// Starts timing a block; pass the result to DoneBlock.
    /// </summary>
    public static long StartBlock([CallerMemberName] string method = "")
    {
      Write("TRACE", "block started", method);
      return Stopwatch.GetTimestamp();
    }

    public static void DoneBlock(long start, [CallerMemberName] string method = "")
    {
      double ms = (Stopwatch.GetTimestamp() - start) * 1000.0 / Stopwatch.Frequency;
      Write("TRACE", string.Format("block done in {0:0.###} ms", ms), method);
    }

    private static void Write(string level, string msg, string method)
    {
      string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}{4}", DateTime.Now, level,
        method, string.IsNullOrEmpty(method) ? "" : ": ", msg);
      lock (sync)
      {
        try { File.AppendAllText(LogFile, line + Environment.NewLine); }
        catch (IOException) { }
      }
    }
  }
}
