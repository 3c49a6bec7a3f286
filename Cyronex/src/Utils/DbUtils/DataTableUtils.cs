using System.Data;

namespace Cyronex.Utils.DbUtils
{
  public static class DataTableUtils
  {
    /// <summary>
    /// Re-decodes the string values that came back from the database as UTF-8 bytes read one
    /// byte a character; correct strings stay as they are.
    /// </summary>
    public static void AdjustStringEncoding(DataTable table)
    {
      foreach (DataColumn column in table.Columns)
      {
        if (column.DataType != typeof(string) || column.ReadOnly)
          continue;
        foreach (DataRow row in table.Rows)
        {
          if (row[column] is string s)
          {
            string fixedValue = s.FromAsciiUtf8();
            if (!ReferenceEquals(fixedValue, s))
              row[column] = fixedValue;
          }
        }
      }
    }
  }
}
