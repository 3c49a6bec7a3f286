using System.Text;

namespace Cyronex.Utils
{
  /// <summary>
  /// CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320).
  /// </summary>
  public static class Crc32
  {
    private static readonly uint[] table = CreateTable();

    private static uint[] CreateTable()
    {
      var t = new uint[256];
      for (uint i = 0; i < 256; i++)
      {
        uint c = i;
        for (int k = 0; k < 8; k++)
          c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
        t[i] = c;
      }
      return t;
    }

    /// <summary>
    /// The CRC of the text's UTF-8 bytes as eight hex digits.
    /// </summary>
    public static string Compute(string text)
    {
      uint crc = 0xFFFFFFFF;
      foreach (byte b in Encoding.UTF8.GetBytes(text))
        crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
      return (~crc).ToString("X8");
    }
  }
}
