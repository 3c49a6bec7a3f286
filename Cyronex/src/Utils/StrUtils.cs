using System;
using System.Collections.Generic;
using System.Linq;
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

    /// <summary>
    /// Wraps the string in quote, doubling any quote inside (SQL literal style).
    /// </summary>
    public static string QuoteStr(this string s, string quote)
    {
      return quote + s.Replace(quote, quote + quote) + quote;
    }

    /// <summary>
    /// Replaces every character that is not a letter or digit with '_' (an alias usable in SQL).
    /// </summary>
    public static string ConvertNonAlphaNumeric(this string s)
    {
      return new string(s.Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray());
    }

    /// <summary>
    /// Strips quote from both ends when the string starts and ends with it.
    /// </summary>
    public static string TrimMatchingQuotes(this string s, char quote)
    {
      return s.Length >= 2 && s[0] == quote && s[s.Length - 1] == quote ? s.Substring(1, s.Length - 2) : s;
    }

    /// <summary>
    /// Splits at every character for which isSeparator returns true, called once per character
    /// in order (so it may keep state); empty parts are kept.
    /// </summary>
    public static IEnumerable<string> Split(this string s, Func<char, bool> isSeparator)
    {
      int start = 0;
      for (int i = 0; i < s.Length; i++)
      {
        if (isSeparator(s[i]))
        {
          yield return s.Substring(start, i - start);
          start = i + 1;
        }
      }
      yield return s.Substring(start);
    }
  }
}
