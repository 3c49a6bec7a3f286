using System.Xml.Linq;

namespace Cyronex.Utils
{
  /// <summary>
  /// Reads attributes and child elements that may be missing: a null element or a missing node
  /// gives the default ("" for strings).
  /// </summary>
  public static class XmlUtils
  {
    public static string SafeAttribute(this XElement x, string name)
    {
      return (string)x?.Attribute(name) ?? "";
    }

    public static int SafeAttributeInt(this XElement x, string name)
    {
      return int.TryParse(x.SafeAttribute(name), out int v) ? v : 0;
    }

    public static bool SafeAttributeBool(this XElement x, string name, bool def = false)
    {
      return ParseBool(x.SafeAttribute(name), def);
    }

    /// <summary>
    /// Parses a member name or a comma-separated list of flags; anything else gives default(T).
    /// </summary>
    public static T SafeAttributeEnum<T>(this XElement x, string name) where T : struct
    {
      return EnumUtils.FromName<T>(x.SafeAttribute(name));
    }

    public static string SafeElement(this XElement x, string name)
    {
      return (string)x?.Element(name) ?? "";
    }

    public static bool SafeElementBool(this XElement x, string name, bool def = false)
    {
      return ParseBool(x.SafeElement(name), def);
    }

    public static long SafeElementInt64(this XElement x, string name)
    {
      return long.TryParse(x.SafeElement(name), out long v) ? v : 0;
    }

    public static T SafeElementEnum<T>(this XElement x, string name) where T : struct
    {
      return EnumUtils.FromName<T>(x.SafeElement(name));
    }

    private static bool ParseBool(string s, bool def)
    {
      return bool.TryParse(s.Trim(), out bool v) ? v : def;
    }
  }
}
