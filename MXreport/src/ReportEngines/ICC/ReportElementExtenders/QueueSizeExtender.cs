/*
 * Extends queue-size columns, which offer Min, Max and Avg. Each row puts the size read from the
 * column alias into the Min and Max columns. It also stores size times SYS_VALUE in a duration
 * helper. CalculateTotals sums durations and keeps the smallest and largest sizes.
 * FinalizeCalculations divides the total duration by the total SYS_VALUE, which gives a
 * time-weighted average size.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MXreport.TemplateElements;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
  internal class QueueSizeExtender : AbstractAggregationExtender
  {

    public QueueSizeExtender()
    {
      DefaultFucntions = AggregateFunction.MinMaxAvg;
      SupportedFunctions = AggregateFunction.MinMaxAvg;
    }

    /// <summary>
    /// Avg is a float that starts at 0. Min starts at int.MaxValue so the first child replaces it,
    /// and every other column starts at 0. The int duration helper column is added last.
    /// </summary>
    internal override DataColumn[] GetColumnsToCreate()
    {
      List<DataColumn> ret = new List<DataColumn>();
      foreach (AggregateFunctionItem fi in SelectedFunctions)      
      {
        DataColumn dc;
        if (fi.Function == AggregateFunction.Avg)
        {
          dc = new DataColumn(GetDataColumnName(fi.Function), typeof(float));
          dc.DefaultValue = 0.00D;
        }
        else
        { 
          dc = new DataColumn(GetDataColumnName(fi.Function), typeof(int));
          if (fi.Function == AggregateFunction.Min)
          {
            dc.DefaultValue = int.MaxValue;            
          }
          else
          {
            dc.DefaultValue = 0;
          }
        }
        ret.Add(dc);
      }
      ret.Add(new DataColumn(QueueDurationColumn, typeof(int)));
      return ret.ToArray();
    }

    protected override bool IsSeparateColumnForDisplay(AggregateFunction rp)
    {
      return true;
    }
    private string QueueDurationColumn
    {
      get
      {
        return GetFullColumnName("DURATION");
      }
    }
    /// <summary>
    /// For example, a size of 3 held for a SYS_VALUE of 40 gives a duration of 120. Avg stays 0
    /// here and is computed in FinalizeCalculations.
    /// </summary>
    internal override void FillDataTabelColumns(SmartRow r)
    {
      foreach (AggregateFunctionItem fi in SelectedFunctions)
      {        
        if (fi.Function == AggregateFunction.Avg)
        {
          r[GetDataColumnName(fi.Function)] = 0.00D;
        }
        else
        { 
          r[GetDataColumnName(fi.Function)] = r.AsInt(ReportColumn.ColumnAlias);
        }
      }
      r[QueueDurationColumn] = r.AsInt("SYS_VALUE") * r.AsInt(ReportColumn.ColumnAlias);  
    }

    /// <summary>
    /// The group's SYS_VALUE is summed only when Avg is selected. FinalizeCalculations needs that
    /// sum as the divisor.
    /// </summary>
    internal override void CalculateTotals(SmartRow groupRow, SmartRow childRow)
    {      
        groupRow[QueueDurationColumn] = groupRow.AsInt(QueueDurationColumn) + childRow.AsInt(QueueDurationColumn);
      
      foreach (AggregateFunctionItem fi in SelectedFunctions)
      {
        string colName = GetDataColumnName(fi.Function);
        switch (fi.Function)
        { 
          case AggregateFunction.Min:
            if (childRow.AsInt(colName) < groupRow.AsInt(colName))
            { 
              groupRow[colName] = childRow[colName];
            }
            break;
          case AggregateFunction.Max:
            if (childRow.AsInt(colName) > groupRow.AsInt(colName))
            {
              groupRow[colName] = childRow[colName];
            }
            break;
          case AggregateFunction.Avg:
            groupRow[colName] = groupRow.AsInt(colName) + childRow.AsInt(QueueDurationColumn);
            groupRow["SYS_VALUE"] = groupRow.AsInt("SYS_VALUE") + childRow.AsInt("SYS_VALUE");
            break;
        }        
      }
    }

    /// <summary>
    /// For example, durations 120 and 60 over SYS_VALUE 40 and 20 give 180 / 60 = 3.0. When the
    /// SYS_VALUE total is 0, Avg becomes DBNull. Any column still holding int.MaxValue is shown as
    /// 0.
    /// </summary>
    internal override void FinalizeCalculations(SmartRow row)
    {
      
      foreach (AggregateFunctionItem fi in SelectedFunctions)
      {
        string colName = GetDataColumnName(fi.Function);
        if (fi.Function == AggregateFunction.Avg)
        {
          if (row.AsInt("SYS_VALUE") == 0)
          {
            row[colName] = DBNull.Value;
          }
          else
          {
            row[colName] = row.AsInt(QueueDurationColumn) / row.AsFloat("SYS_VALUE");
          }
        }
        if (row.AsInt(colName) == int.MaxValue)
        {
          row[colName] = 0;
        }
      }
    }

    /// <summary>
    /// Null gives an empty string, and int sentinels give NullDisplayValue. Floats use
    /// DecimalFormat, and anything else uses ToString.
    /// </summary>
    private string GetFormattedValue(object value)
    {
      if (value == null)
      {
        return string.Empty;
      }
      if (value is int)
      {
        int val = (int)value;
        if (val == int.MaxValue || val == int.MinValue)
        {
          return ReportColumnExtender.NullDisplayValue;
        }
        return val.ToString();
      }
      if (value is float)
      {
        return string.Format(ReportColumnExtender.DecimalFormat, (float)value);
      }
      return value.ToString();
    }
  }
}
