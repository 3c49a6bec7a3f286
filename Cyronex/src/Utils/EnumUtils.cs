using System;
using System.ComponentModel;
using System.Reflection;

namespace Cyronex.Utils
{
  /// <summary>
  /// A short label of an enum member, read by EnumUtils.GetAbbreviation.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)]
  public class AbbreviationAttribute : Attribute
  {
    public string Abbreviation { get; }

    public AbbreviationAttribute(string abbreviation)
    {
      Abbreviation = abbreviation;
    }
  }

  public static class EnumUtils
  {
    /// <summary>
    /// Parses a member name (case-insensitive) or a comma-separated list of flags; a null or
    /// unknown name gives default(T).
    /// </summary>
    public static T FromName<T>(string name) where T : struct
    {
      return !string.IsNullOrWhiteSpace(name) && Enum.TryParse(name.Trim(), true, out T v) ? v : default(T);
    }

    /// <summary>
    /// The text of the member's [Description], or "" when it has none.
    /// </summary>
    public static string GetDescription<T>(this T value) where T : struct, Enum
    {
      return GetField(value)?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? "";
    }

    /// <summary>
    /// The text of the member's [Abbreviation], or "" when it has none.
    /// </summary>
    public static string GetAbbreviation<T>(this T value) where T : struct, Enum
    {
      return GetField(value)?.GetCustomAttribute<AbbreviationAttribute>()?.Abbreviation ?? "";
    }

    /// <summary>
    /// The first member whose [Description] is the given text; default(T) when none is.
    /// </summary>
    public static T FromDescription<T>(this string description) where T : struct, Enum
    {
      foreach (T value in Enum.GetValues(typeof(T)))
      {
        if (!string.IsNullOrEmpty(description) && GetDescription(value) == description)
          return value;
      }
      return default(T);
    }

    private static FieldInfo GetField<T>(T value)
    {
      return typeof(T).GetField(value.ToString(), BindingFlags.Public | BindingFlags.Static);
    }
  }
}
