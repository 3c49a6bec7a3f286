using System;

namespace Cyronex.Utils
{
  /// <summary>
  /// Arithmetic on boxed database values: numbers of any type and TimeSpan. Null and DBNull
  /// stand for "no value": they are skipped by Add/Min/Max and kept by Divide/CalcPrc. Results
  /// have the type of the first value that has one.
  /// </summary>
  public static class Arith
  {
    public static object Add(object a, object b)
    {
      if (IsNull(a)) return b;
      if (IsNull(b)) return a;
      if (a is TimeSpan ta)
        return ta + (TimeSpan)b;
      return ExplicitCast(a.GetType(), Convert.ToDecimal(a) + Convert.ToDecimal(b));
    }

    public static object Min(object a, object b)
    {
      if (IsNull(a)) return b;
      if (IsNull(b)) return a;
      return Compare(a, b) <= 0 ? a : b;
    }

    public static object Max(object a, object b)
    {
      if (IsNull(a)) return b;
      if (IsNull(b)) return a;
      return Compare(a, b) >= 0 ? a : b;
    }

    public static T Max<T>(T a, T b) where T : IComparable<T>
    {
      return a.CompareTo(b) >= 0 ? a : b;
    }

    /// <summary>
    /// Whether two values are equal, comparing numbers by value across types (a boxed int 1
    /// equals a long 1); null and DBNull equal each other.
    /// </summary>
    public static bool ObjectEquals(object a, object b)
    {
      if (IsNull(a) || IsNull(b))
        return IsNull(a) && IsNull(b);
      if (IsNumber(a) && IsNumber(b))
        return Convert.ToDecimal(a) == Convert.ToDecimal(b);
      return a.Equals(b);
    }

    public static object Divide(object a, long divisor)
    {
      if (IsNull(a)) return a;
      if (a is TimeSpan ta)
        return TimeSpan.FromTicks(ta.Ticks / divisor);
      return ExplicitCast(a.GetType(), Convert.ToDecimal(a) / divisor);
    }

    /// <summary>
    /// a as a percentage of total; a total of 0 leaves a as it is.
    /// </summary>
    public static object CalcPrc(object a, long total)
    {
      if (IsNull(a) || total == 0) return a;
      return ExplicitCast(a.GetType(), Convert.ToDecimal(a) * 100 / total);
    }

    /// <summary>
    /// value converted to type (numbers are rounded to integral types); null and DBNull stay.
    /// </summary>
    public static object ExplicitCast(Type type, object value)
    {
      if (IsNull(value) || value.GetType() == type)
        return value;
      return Convert.ChangeType(value, type);
    }

    /// <summary>
    /// Whether Add can take the value: a number, a TimeSpan or no value.
    /// </summary>
    public static bool IsTypeSupported(object value)
    {
      return IsNull(value) || IsNumber(value) || value is TimeSpan;
    }

    public static bool IsPowerOfTwo(ulong x)
    {
      return x != 0 && (x & (x - 1)) == 0;
    }

    private static bool IsNull(object o)
    {
      return o == null || o is DBNull;
    }

    private static bool IsNumber(object o)
    {
      switch (Type.GetTypeCode(o.GetType()))
      {
        case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
        case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
        case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
          return true;
        default:
          return false;
      }
    }

    private static int Compare(object a, object b)
    {
      return IsNumber(a) && IsNumber(b) ? Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b)) : ((IComparable)a).CompareTo(b);
    }
  }
}
