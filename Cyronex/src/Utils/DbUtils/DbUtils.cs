using System;
using System.Data;

namespace Cyronex.Utils.DbUtils
{
  public static class DbUtils
  {
    /// <summary>
    /// The column's value as a float; DBNull gives 0.
    /// </summary>
    public static float AsFloat(this DataRow row, string column)
    {
      object v = row[column];
      return v is DBNull ? 0 : Convert.ToSingle(v);
    }

    /// <summary>
    /// The column's value as a long; DBNull gives 0.
    /// </summary>
    public static long AsLong(this DataRow row, string column)
    {
      object v = row[column];
      return v is DBNull ? 0 : Convert.ToInt64(v);
    }

    /// <summary>
    /// Compares two column values without failing on null columns: null and DBNull equal each
    /// other and nothing else.
    /// </summary>
    public static bool ColumnEqual(this object a, object b)
    {
      return Arith.ObjectEquals(a, b);
    }
  }
}
