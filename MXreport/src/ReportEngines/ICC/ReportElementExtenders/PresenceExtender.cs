/*
 * Extends report columns that aggregate presence durations. For each data row,
 * FillDataTabelColumns copies SYS_VALUE into helper columns when the row's SYS_PRESENCE is in
 * ComposedOf or RelativeTo. CalculateTotals adds child helpers into group rows and keeps Min and
 * Max. FinalizeCalculations then turns those sums into Count, Percent, EventCount and Avg. Both
 * presence sets are parsed from default strings or from saved XML. They are written back, and the
 * PresenceCustomProperty editor is offered, only when IsCustomizable is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using MXreport.TemplateElements;
using Cyronex.Utils;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
  internal class PresenceExtender : AbstractAggregationExtender, ISecondsDisplayFormat
  {
    /// <summary>
    /// Presences whose durations form the numerator (composedOf) and denominator (relativeTo) of
    /// the percentage.
    /// </summary>
    private PresenceCollection composedOf = new PresenceCollection();
    private PresenceCollection relativeTo = new PresenceCollection();
    private string defaultComposedOf;
    /// <summary>
    /// This initializer does not parse into relativeTo. Only the property setter, SetDefaults or
    /// FromXElement fill the collection.
    /// </summary>
    private string defaultRelativeTo = PresenceCollection.strAll;
    private bool allowPercents = true;
    private SecondsDisplayFormat displayFormat= SecondsDisplayFormat.HH_MM_SS;

    /// <summary>
    /// Percent is selected by default. Six functions are offered unless AllowPercents is later
    /// turned off.
    /// </summary>
    public PresenceExtender()
    {
      DefaultFucntions = AggregateFunction.Percent;
      SupportedFunctions = AggregateFunction.Count | AggregateFunction.Percent |
                           AggregateFunction.Min | AggregateFunction.Max |
                           AggregateFunction.Avg | AggregateFunction.EventCount;
    }
    internal PresenceCollection ComposedOf
    {
      get { return composedOf; }
      set { composedOf = value; }
    }
    internal PresenceCollection RelativeTo
    {
      get { return relativeTo; }
      set { relativeTo = value; }
    }
    /// <summary>
    /// The setter also parses the value into ComposedOf right away.
    /// </summary>
    public string DefaultComposedOf
    {
      get
      {
        return defaultComposedOf;
      }
      set
      {
        defaultComposedOf = value;
        ComposedOf.Parse(value);
      }
    }
    public string DefaultRelativeTo
    {
      get
      {
        return defaultRelativeTo;
      }
      set
      {
        defaultRelativeTo = value;
        RelativeTo.Parse(value);
      }
    }
    public bool IsCustomizable { get; set; }
    /// <summary>
    /// Setting this to false narrows the functions to Count and EventCount. Setting it back to true
    /// leaves them narrowed.
    /// </summary>
    public bool AllowPercents
    { 
      get
      {
        return allowPercents;
      }
      set
      {
        allowPercents = value;
        if (!allowPercents)
        {
          DefaultFucntions = AggregateFunction.Count;
          SupportedFunctions = AggregateFunction.Count | AggregateFunction.EventCount;
        }
      }
    }

    /// <summary>
    /// Min starts at int.MaxValue and Max at int.MinValue, so the first real value replaces them in
    /// CalculateTotals. FinalizeCalculations turns any untouched sentinel into 0. Three int helper
    /// columns follow the function columns.
    /// </summary>
    internal override DataColumn[] GetColumnsToCreate()
    {
      var ret = new List<DataColumn>();
      foreach (AggregateFunctionItem fi in SelectedFunctions)
      {        
        DataColumn dc = AddColumnByFunction(ret, fi);
        if (fi.Function == AggregateFunction.Min)
        {
          dc.DefaultValue = int.MaxValue;          
        }
        else if (fi.Function == AggregateFunction.Max)
        {
          dc.DefaultValue = int.MinValue;
        }
      }
      ret.Add(new DataColumn(ComposedOf_Column, typeof(int)));
      ret.Add(new DataColumn(RelativeTo_Column, typeof(int)));
      ret.Add(new DataColumn(ComposedOfCount_Column, typeof(int)));
      return ret.ToArray();
    }
    private string ComposedOf_Column
    {
      get
      {
        return GetFullColumnName("COMPOSED_OF_DURATION");
      }
    }
    private string RelativeTo_Column
    {
      get
      {
        return GetFullColumnName("RELATIVE_TO_DURATION");
      }
    }
    private string ComposedOfCount_Column
    {
      get
      {
        return GetFullColumnName("COMPOSED_OF_COUNT");
      }
    }
    /// <summary>
    /// Each loop stops at the first matching presence. A matching ComposedOf row copies SYS_VALUE
    /// into every selected function column and sets the event count to 1. For example, SYS_PRESENCE
    /// 3 with SYS_VALUE 120, with 3 in both sets, gives composed 120, count 1 and relative 120. A
    /// row with no match keeps the column defaults.
    /// </summary>
    internal override void FillDataTabelColumns(SmartRow r)
    {
      foreach (BasicPresence bp in ComposedOf)
      {
        if (r.AsInt("SYS_PRESENCE") == (int)bp)
        {
          // Include in ComposedOf
          r[ComposedOf_Column] = r.AsInt("SYS_VALUE");
          r[ComposedOfCount_Column] = 1;
          foreach (AggregateFunctionItem fi in SelectedFunctions)
          {
            string colName = GetDataColumnName(fi.Function);
            r[colName] = r.AsInt("SYS_VALUE");
          }
          break;
        }
      }
      foreach (BasicPresence bp in RelativeTo)
      {
        if (r.AsInt("SYS_PRESENCE") == (int)bp)
        {
          r[RelativeTo_Column] = r.AsInt("SYS_VALUE");
          break;
        }
      }
    }

    protected override bool IsSeparateColumnForDisplay(AggregateFunction rp)
    {
      return true;
    }

    /// <summary>
    /// Groups that pass the ACDGROUP_TAG check sum only children with SYS_PURE_AGENT equal to 1.
    /// All other groups sum only the remaining children. Min and Max are updated only for children
    /// that were counted.
    /// </summary>
    internal override void CalculateTotals(SmartRow groupRow, SmartRow childRow)
    {
      bool isAutomated = childRow.AsInt("SYS_PURE_AGENT") == 1; 
      bool usedInTotals = false;
      if (IsApplicable(groupRow, "ACDGROUP_TAG"))
      {
        if (isAutomated)
        {
          groupRow[ComposedOf_Column] = groupRow.AsInt(ComposedOf_Column) + childRow.AsInt(ComposedOf_Column);
          groupRow[ComposedOfCount_Column] = groupRow.AsInt(ComposedOfCount_Column) + childRow.AsInt(ComposedOfCount_Column);
          groupRow[RelativeTo_Column] = groupRow.AsInt(RelativeTo_Column) + childRow.AsInt(RelativeTo_Column);
          usedInTotals = true;
        }
      }
      else
      { 
        if (!isAutomated)
        {
          groupRow[ComposedOf_Column] = groupRow.AsInt(ComposedOf_Column) + childRow.AsInt(ComposedOf_Column);
          groupRow[ComposedOfCount_Column] = groupRow.AsInt(ComposedOfCount_Column) + childRow.AsInt(ComposedOfCount_Column);
          groupRow[RelativeTo_Column] = groupRow.AsInt(RelativeTo_Column) + childRow.AsInt(RelativeTo_Column);
          usedInTotals = true;
        }
      }
      if (usedInTotals)
      {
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
          }        
        }
      }
    }

    /// <summary>
    /// Percent is stored as a fraction: 30 composed over 120 relative gives 0.25. Avg uses integer
    /// division, so 125 over a count of 2 gives 62. When the count is 0, Avg keeps its value. Count
    /// takes the total composed duration, not the number of events.
    /// </summary>
    internal override void FinalizeCalculations(SmartRow row)
    {
      float relTo = row.AsFloat(RelativeTo_Column);
      foreach (AggregateFunctionItem fi in SelectedFunctions)
      {
        string colName = GetDataColumnName(fi.Function);
        switch (fi.Function)
        { 
          case AggregateFunction.Count:
            row[colName] = row.AsInt(ComposedOf_Column);
            break; 
          case AggregateFunction.Percent:
            // With no RelativeTo time the percentage cell is set to zero instead of
            // dividing by zero.
            if (relTo == 0)
            {
              row[colName] = 0f;
              // With a zero denominator the cell is set to 0. Continue skips the division, and
              // nothing follows the switch.
              continue;
            }            
            row[colName] = row.AsFloat(ComposedOf_Column) / relTo;
            break;
          case AggregateFunction.EventCount:
            row[colName] = row.AsInt(ComposedOfCount_Column);
            break;
          case AggregateFunction.Min:
            if (row.AsInt(colName) == int.MaxValue)
            {
              row[colName] = 0;
            }
            break;
          case AggregateFunction.Max:
            if (row.AsInt(colName) == int.MinValue)
            {
              row[colName] = 0;
            }
            break;
          case AggregateFunction.Avg:
            if (row.AsInt(ComposedOfCount_Column)> 0)
            {
              row[colName] = row.AsInt(ComposedOf_Column) / row.AsInt(ComposedOfCount_Column);
            }
            break;
        }        
      }
      
    }
    /// <summary>
    /// The presence editor is added after the base editors only for customizable columns.
    /// </summary>
    internal override Type[] GetColumnPropertyTypes()
    {
      if (IsCustomizable)
      {
        var lst = base.GetColumnPropertyTypes().ToList();
          lst.Add(typeof (PresenceCustomProperty));
        return lst.ToArray();
      }
      return base.GetColumnPropertyTypes();
    }

    /// <summary>
    /// The strings written here are read back by FromXElement through Parse.
    /// </summary>
    internal override XElement ToXElement()
    {
      XElement e = base.ToXElement();
      if (IsCustomizable)
      {        
        e.Add(new XElement("ComposedOf", ComposedOf.ToString()));
        e.Add(new XElement("RelativeTo", RelativeTo.ToString()));
      }
      return e;
    }

    internal override void SetDefaults()
    {
      base.SetDefaults();
      ComposedOf.Parse(DefaultComposedOf);
      RelativeTo.Parse(DefaultRelativeTo);
    }
    /// <summary>
    /// A missing element falls back to its default string. Non-customizable columns always reset to
    /// defaults and ignore saved sets. The base properties are read last.
    /// </summary>
    internal override bool FromXElement(XElement xProperties)
    {
      if (IsCustomizable)
      {
        XElement e = xProperties.Element("ComposedOf");
        if (e != null)
        {
          ComposedOf.Parse(e.Value);
        }
        else
        {
          ComposedOf.Parse(DefaultComposedOf);
        }
        var x = xProperties.Element("RelativeTo");
        if (x != null)
        {
          RelativeTo.Parse(x.Value);
        }
        else
        {
          RelativeTo.Parse(DefaultRelativeTo);
        }
      }
      else
      {
        SetDefaults();
      }      
      return base.FromXElement(xProperties);
    }

    internal override void PostProcessTable(SmartTable t)
    {     
      base.PostProcessTable(t);
    }

    public SecondsDisplayFormat DisplayFormat
    {
      get
      {
        return displayFormat;
      }
      set
      {
        displayFormat = value;
      }
    }


    /// <summary>
    /// These are the seconds formats this column may be shown in. HH_MM_SS is the initial choice.
    /// </summary>
    public IEnumerable<SecondsDisplayFormat> GetSupportedSecondsDisplayFormats()
    {
      return new[] 
      { 
        SecondsDisplayFormat.AbsoluteValue, 
        SecondsDisplayFormat.MM_SS, 
        SecondsDisplayFormat.HH_MM, 
        SecondsDisplayFormat.HH_MM_SS 
      };
    }
  }
}
