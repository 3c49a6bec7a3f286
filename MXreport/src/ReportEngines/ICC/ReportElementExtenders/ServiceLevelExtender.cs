/*
 * Computes a service-level percentage: the answered count in the first interval divided by the sum
 * of the denominator columns. The defaults are one interval from 0 to 15, the Percent function,
 * and four denominator columns. The denominator list is saved to XML as comma-joined names and
 * restored from it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using MXreport.TemplateElements;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
  internal class ServiceLevelExtender : ActionWithinExtender
  {
    const string xmlDenominator = "RelativeTo";
    private List<string> denominatorColumns = new List<string>();
    /// <summary>
    /// These are the denominators used when the XML has none and after SetDefaults.
    /// </summary>
    private string[] defaultDenominatorColumsn = new string[] { "SYS_ANSWERED", "SYS_OVERFLOWED", "SYS_ABANDONED", "SYS_DROPPED" };

    public ServiceLevelExtender()
    {
      ActionColumnName = "SYS_ANSWERED";
      SupportedFunctions = AggregateFunction.Percent;
      DefaultFucntions = AggregateFunction.Percent;
    }

    public List<string> DenominatorColumns
    {
      get
      {
        return denominatorColumns;
      }
    }

    /// <summary>
    /// Resets intervals, functions and denominators together. Any custom denominator list is lost.
    /// </summary>
    internal override void SetDefaults()
    {
      if (Intervals == null)
      {
        Intervals = new BucketIntervalCollection();
      }
      Intervals.Clear();
      Intervals.Add(new BucketInterval(0, 15, ""));
      if (Functions == null)
      {
        Functions = new AggregateFunctionItemCollection();
      }
      Functions.Clear();
      Functions.Add(AggregateFunction.Percent, true);
      DenominatorColumns.Clear();
      DenominatorColumns.AddRange(defaultDenominatorColumsn);
    }

    /// <summary>
    /// Works on the end of the single interval. If there is any other number of intervals,
    /// SetDefaults runs first and also resets functions and denominators.
    /// </summary>
    public int AnswerTimeThreshold
    {
      get
      {
        if (Intervals.Count != 1)
        { 
          SetDefaults();
        }
        return Intervals[0].End;
      }
      set
      {
        if (Intervals.Count != 1)
        {
          SetDefaults();
        }
        Intervals[0].End = value;
      }

    }
    /// <summary>
    /// The cell's value before this runs is divided by the summed denominators. For example, 45
    /// over 50+5+4+1 = 60 gives 0.75. A zero sum stores 0.
    /// </summary>
    internal override void FinalizeCalculations(SmartRow row)
    {     
      string serviceLevelColumn = GetColumnName(0, AggregateFunction.Percent);
      int denominator = 0;
      foreach (string denomCol in DenominatorColumns)
      {   
        denominator += row.AsInt(denomCol);
      }

      if (denominator == 0)
      {
        row[serviceLevelColumn] = 0.00D;
      }
      else
      {
        row[serviceLevelColumn] = row.AsFloat(serviceLevelColumn) / denominator;
      }
    }

    internal override Type[] GetColumnPropertyTypes()
    {
      return new Type[] { typeof(ServiceLevelProperty) };
    }

    internal override XElement ToXElement()
    {
      XElement e = base.ToXElement();
      e.Add(new XElement(xmlDenominator, string.Join(",", DenominatorColumns.ToArray())));
      return e;
    }
    /// <summary>
    /// A missing or empty element restores the defaults. Split does not trim, so "A, B" keeps the
    /// leading space in " B".
    /// </summary>
    internal override bool FromXElement(XElement xProperties)
    {
      XElement e = xProperties.Element(xmlDenominator);
      DenominatorColumns.Clear();
      if (e != null && !string.IsNullOrEmpty(e.Value))
      {
        DenominatorColumns.AddRange(e.Value.Split(','));
      }
      else
      {
        DenominatorColumns.AddRange(defaultDenominatorColumsn);
      }
      return base.FromXElement(xProperties);
    }
  }
}
