using System.IO;
using System.Threading;

namespace Cyronex.Utils
{
  public static class FileUtils
  {
    public static long GetFileSize(string path)
    {
      return new FileInfo(path).Length;
    }

    /// <summary>
    /// Whether another program holds the file so that it cannot be opened with this access
    /// (for reading: someone writes to it).
    /// </summary>
    public static bool IsFileLocked(string path, FileAccess access)
    {
      try
      {
        using (new FileStream(path, FileMode.Open, access, access == FileAccess.Read ? FileShare.Read : FileShare.None))
          return false;
      }
      catch (IOException) when (File.Exists(path))
      {
        return true;
      }
    }

    /// <summary>
    /// Deletes the file, retrying for up to ten seconds while another program still holds it.
    /// </summary>
    public static void DeleteLockedFile(string path)
    {
      for (int attempt = 1; ; attempt++)
      {
        try
        {
          File.Delete(path);
          return;
        }
        catch (IOException) when (attempt < 20)
        {
          Thread.Sleep(500);
        }
      }
    }
  }
}
