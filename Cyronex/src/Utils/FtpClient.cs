using System;
using System.IO;
using System.Net;

namespace Cyronex.Utils
{
  /// <summary>
  /// Uploads files to a folder of an FTP server.
  /// </summary>
  public class FtpClient
  {
    public string Hostname { get; }
    public string Username { get; }
    private readonly string password;

    /// <summary>
    /// The server folder files go to; "" is the login folder.
    /// </summary>
    public string CurrentDirectory { get; set; } = "";

    /// <summary>
    /// Passive mode.
    /// </summary>
    public bool UsePassive { get; set; } = true;

    public FtpClient(string hostname, string username, string password)
    {
      Hostname = hostname;
      Username = username;
      this.password = password;
    }

    /// <summary>
    /// Uploads localFile as remoteName ("" keeps the local name) into CurrentDirectory; false
    /// when the upload fails (the reason is logged).
    /// </summary>
    public bool Upload(string localFile, string remoteName)
    {
      if (string.IsNullOrEmpty(remoteName))
        remoteName = Path.GetFileName(localFile);
      string dir = (CurrentDirectory ?? "").Trim('/');
      try
      {
        var request = (FtpWebRequest)WebRequest.Create(new Uri("ftp://" + Hostname + "/" + (dir.Length > 0 ? dir + "/" : "") + Uri.EscapeDataString(remoteName)));
        request.Method = WebRequestMethods.Ftp.UploadFile;
        request.Credentials = new NetworkCredential(Username, password);
        request.UsePassive = UsePassive;
        request.UseBinary = true;
        using (Stream upload = request.GetRequestStream())
        using (FileStream file = File.OpenRead(localFile))
          file.CopyTo(upload);
        using (request.GetResponse())
          return true;
      }
      catch (Exception e) when (e is WebException || e is IOException || e is UriFormatException)
      {
        Logger.Logger.Error("FTP upload of " + localFile + " failed: " + e.Message);
        return false;
      }
    }
  }
}
