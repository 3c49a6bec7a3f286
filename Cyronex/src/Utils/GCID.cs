namespace Cyronex.Utils
{
  /// <summary>
  /// The text form of a global call id: its 64 bits (unsigned) in base 36, padded to 15 digits
  /// grouped AAAAA-AA-AAAAA-AAA, the form the call id editor's mask takes.
  /// </summary>
  public static class GCID
  {
    private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    public static string ToString(long id)
    {
      var s = new char[15];
      ulong v = (ulong)id;
      for (int i = s.Length - 1; i >= 0; i--, v /= 36)
        s[i] = Digits[(int)(v % 36)];
      string t = new string(s);
      return t.Substring(0, 5) + "-" + t.Substring(5, 2) + "-" + t.Substring(7, 5) + "-" + t.Substring(12, 3);
    }

    /// <summary>
    /// Reads the form ToString writes, case-insensitive, ignoring dashes and the editor's blanks;
    /// id is 0 when the text holds no id.
    /// </summary>
    public static bool TryParse(string text, out long id)
    {
      id = 0;
      ulong v = 0;
      bool any = false;
      foreach (char c in (text ?? "").ToUpperInvariant())
      {
        if (c == '-' || c == ' ' || c == '_')
          continue;
        int d = Digits.IndexOf(c);
        if (d < 0 || v > (ulong.MaxValue - (ulong)d) / 36)
          return false;
        v = v * 36 + (ulong)d;
        any = true;
      }
      id = (long)v;
      return any;
    }
  }
}
