using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Cyronex.Utils
{
  public static class SysUtils
  {
    private const string InvalidFileNameChars = "\\/:*?\"<>|";

    /// <summary>
    /// A mutex shared by all sessions of the machine ("Global\" name); initiallyOwned is granted
    /// only when this call creates it.
    /// </summary>
    public static Mutex CreateGlobalMutex(bool initiallyOwned, string name)
    {
      return new Mutex(initiallyOwned, "Global\\" + name);
    }

    /// <summary>
    /// The address written in host, or else its first IPv4 address in DNS (any address when it
    /// has no IPv4 one); null when it cannot be resolved.
    /// </summary>
    public static IPAddress GetIPAddress(this string host)
    {
      if (string.IsNullOrWhiteSpace(host))
        return null;
      if (IPAddress.TryParse(host.Trim(), out IPAddress address))
        return address;
      try
      {
        IPAddress[] addresses = Dns.GetHostAddresses(host.Trim());
        return addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses.FirstOrDefault();
      }
      catch (SocketException)
      {
        return null;
      }
    }

    /// <summary>
    /// Whether min &lt;= value &lt;= max.
    /// </summary>
    public static bool InRange(this int value, int min, int max)
    {
      return value >= min && value <= max;
    }

    public static int InchesToMillimeters(float inches)
    {
      return (int)Math.Round(inches * 25.4f);
    }

    /// <summary>
    /// Replaces every character that a Windows or Unix file name cannot hold with '_'.
    /// </summary>
    public static string MakeValidFileName(this string name)
    {
      return new string(name.Select(c => c < ' ' || InvalidFileNameChars.IndexOf(c) >= 0 ? '_' : c).ToArray());
    }
  }
}
