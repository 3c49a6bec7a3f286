using System.Text;

namespace Cyronex.Utils
{
  public static class StrUtils
  {
    private static readonly Encoding latin1 = Encoding.GetEncoding(28591);
    private static readonly Encoding strictUtf8 = new UTF8Encoding(false, true);

    /// <summary>
    /// Decodes a string whose characters are the bytes of UTF-8 text; a string that is not such
    /// text is returned unchanged (the same instance).
    /// </summary>
    public static string FromAsciiUtf8(this string s)
    {
      if (string.IsNullOrEmpty(s))
        return s;
      bool hasHigh = false;
      foreach (char c in s)
      {
        if (c > 0xFF)
          return s;
        if (c > 0x7F)
          hasHigh = true;
      }
      if (!hasHigh)
        return s;
      try
      {
        return strictUtf8.GetString(latin1.GetBytes(s));
      }
      catch (DecoderFallbackException)
      {
        return s;
      }
    }

    /// <summary>
    /// The reverse of FromAsciiUtf8: the UTF-8 bytes of the string, one character a byte.
    /// </summary>
    public static string ToAsciiUtf8(this string s)
    {
      if (string.IsNullOrEmpty(s))
        return s;
      return latin1.GetString(Encoding.UTF8.GetBytes(s));
    }
  }
}
