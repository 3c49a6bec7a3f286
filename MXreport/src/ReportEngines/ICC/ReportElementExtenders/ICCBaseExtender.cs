/*
 * Shared base for the ICC column extenders. It checks which feature interfaces the concrete
 * extender implements (seconds display format, aggregate functions, call directions, intervals) to
 * extend the XML form and the list of property editors, and on reading it falls back to defaults
 * when a collection section is absent. It also chooses FastReport formats for header cells, keeps
 * per-cell reference lists of session ids, and after the table is built blanks this column in rows
 * grouped by agent or ACD group when those flags are off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;
using System.Xml.Linq;
using MXreport.ReportDataView;
using Cyronex.Utils;

using MXreport.TemplateElements;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    abstract class ICCBaseExtender : ReportColumnExtender
    {
        /// <summary>
        /// Appended to a value column's name to name the column that holds its references.
        /// </summary>
        protected const string REFERENCE_POSTFIX = "_reference";

        internal override XElement ToXElement()
        {
            XElement x = base.ToXElement();

            // Feature sections follow the base content, one for each interface this extender
            // implements.
            if (this is ISecondsDisplayFormat)
                x.Add(new XElement("SecondsDisplayFormat", (this as ISecondsDisplayFormat).DisplayFormat.ToString()));

            if (this is IAggregateFunctionExtender)
                x.Add((this as IAggregateFunctionExtender).Functions.ToXElement());

            if (this is ICallDirectionExtender)
                x.Add((this as ICallDirectionExtender).CallDirections.ToXElement());

            if (this is IIntervalBucketExtender)
                x.Add((this as IIntervalBucketExtender).Intervals.ToXElement());

            return x;
        }

        private bool agentApplicable = true;
        /// <summary>
        /// Both flags default to true; setting one to false makes PostProcessTable blank this
        /// column in rows under an agent grouping or an ACD group grouping respectively.
        /// </summary>
        public bool AgentApplicable
        {
            get { return agentApplicable; }
            set { agentApplicable = value; }
        }
        private bool groupApplicable = true;
        public bool GroupApplicable
        {
            get { return groupApplicable; }
            set { groupApplicable = value; }
        }

        IAggregateFunctionExtender AggregateExtender { get { return this as IAggregateFunctionExtender; } }
        ICallDirectionExtender CallDirectionExtender { get { return this as ICallDirectionExtender; } }
        IIntervalBucketExtender IntervalExtender { get { return this as IIntervalBucketExtender; } }

        protected ReportTemplate Template { get { return ReportColumn.Template; } }

        protected void CheckApplicability(SmartRow r)
        {
            if (!AgentApplicable)
                CheckApplicability(r, "AGENT_TAG");

            if (!GroupApplicable)
                CheckApplicability(r, "ACDGROUP_TAG");
        }

        protected void CheckApplicability(SmartRow r, string tag)
        {
            if (!IsApplicable(r, tag))
            {
                // Both the own columns and the alias column are blanked, so no partial value stays
                // in an excluded row.
                foreach (DataColumn dc in OwnColumns)
                    r[dc.ColumnName] = System.DBNull.Value;

                r[ReportColumn.ColumnAlias] = System.DBNull.Value;
            }
        }

        protected bool IsApplicable(SmartRow r, string tag)
        {
            // Scans from the row's own grouping level down to level 0, so a row is excluded if it
            // or any enclosing level is grouped by the tag; e.g. with groupings [ACD group,
            // agent], a level-1 row fails for AGENT_TAG while a level-0 row passes. SYS_LEVEL must
            // be a valid index into GroupedColumns.
            int level = r.AsInt("SYS_LEVEL");
            bool ret = true;
            for (int iLevel = level; iLevel >= 0; iLevel--)
            {
                if (ReportColumn.Template.GroupedColumns[iLevel].Element.Tag == tag)
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }

        internal override bool FromXElement(XElement xProperties)
        {
            // A missing SecondsDisplayFormat element leaves the current format as it is, while the
            // three collections below are reset to defaults when their section is absent.
            if (this is ISecondsDisplayFormat)
                if (xProperties.Element("SecondsDisplayFormat") != null)
                    (this as ISecondsDisplayFormat).DisplayFormat = XmlUtils.SafeElementEnum<SecondsDisplayFormat>(xProperties, "SecondsDisplayFormat");

            if (AggregateExtender != null)
            {
                // A null result means the section was missing, so a template saved without it
                // still gets the default functions.
                AggregateExtender.Functions = AggregateFunctionItemCollection.FromXElement(xProperties);
                if (AggregateExtender.Functions == null)
                    AggregateExtender.SetDefaultFunctions();
            }

            if (CallDirectionExtender != null)
            {
                CallDirectionExtender.CallDirections = CallDirectionItemCollection.FromXElement(xProperties);
                if (CallDirectionExtender.CallDirections == null)
                    CallDirectionExtender.SetDefaultCallDirections();
            }

            if (IntervalExtender != null)
            {
                IntervalExtender.Intervals = BucketIntervalCollection.FromXElement(xProperties);
                if (IntervalExtender.Intervals == null)
                    IntervalExtender.SetDefaultIntervals();
            }

            return base.FromXElement(xProperties);
        }

        internal override Type[] GetColumnPropertyTypes()
        {
            List<Type> propTypes = new List<Type>();

            if (this is ISecondsDisplayFormat)
                propTypes.Add(typeof(SecondsDisplayFormatProperty));

            if (this is ICallDirectionExtender)
                propTypes.Add(typeof(CallDirectionProperty));

            if (this is IIntervalBucketExtender)
                propTypes.Add(typeof(IntervalsEditorProperty));

            // The aggregate-functions editor is offered only when Arith.IsPowerOfTwo is false for
            // SupportedFunctions cast to ulong.
            if (this is IAggregateFunctionExtender && !Arith.IsPowerOfTwo((ulong)AggregateExtender.SupportedFunctions))
                propTypes.Add(typeof(AggregateFunctionsProperty));

            return propTypes.ToArray();
        }

        protected void ApplyCellFormat(ColumnHeaderCell cell, AggregateFunction vr)
        {
            // Null when the cell's data column is not among OwnColumns; the type-based overload
            // then sets no format.
            Type columnType = GetColumnType(cell.DataColumnName);
            switch (vr)
            {
                // Count, Min, Max, Sum and Avg all take the seconds format when the extender has
                // one, so even Count follows DisplayFormat; Percent gets a percent format, and any
                // other function leaves the cell format as it was.
                case AggregateFunction.Count:
                case AggregateFunction.Min:
                case AggregateFunction.Max:
                case AggregateFunction.Sum:
                    if (this is ISecondsDisplayFormat)
                        ApplySecondsDisplayFormat(cell);
                    else
                        ApplyCellFormat(cell, columnType);
                    break;
                case AggregateFunction.Percent:
                    cell.Format = new FastReport.Format.PercentFormat();
                    break;
                case AggregateFunction.Avg:
                    if (this is ISecondsDisplayFormat)
                        ApplySecondsDisplayFormat(cell);
                    else
                        ApplyCellFormat(cell, columnType);
                    break;
            }
        }

        private Type GetColumnType(string columnName)
        {
            return (from c in OwnColumns where c.ColumnName == columnName select c.DataType).FirstOrDefault();
        }

        protected void ApplyCellFormat(ColumnHeaderCell cell, Type columnType)
        {
            // Whole-number columns get no decimals and a fixed comma group separator regardless of
            // locale, e.g. 1234567 shows as 1,234,567; float gets a default NumberFormat, and
            // other types such as double keep the cell's existing format.
            if (columnType == typeof(int) || columnType == typeof(long))
            {
                FastReport.Format.NumberFormat numFormat = new FastReport.Format.NumberFormat();
                numFormat.DecimalDigits = 0;
                numFormat.GroupSeparator = ",";
                numFormat.UseLocale = false;

                cell.Format = numFormat;
            }
            else if (columnType == typeof(float))
            {
                cell.Format = new FastReport.Format.NumberFormat();
            }
        }

        private void ApplySecondsDisplayFormat(ColumnHeaderCell cell)
        {
            SecondsDisplayFormat sdf = (this as ISecondsDisplayFormat).DisplayFormat;
            switch (sdf)
            {
            case SecondsDisplayFormat.MM_SS:
            case SecondsDisplayFormat.HH_MM:
            case SecondsDisplayFormat.HH_MM_SS:
                SecondsFormat secFormat = new SecondsFormat();
                secFormat.SecondsDisplayFormat = (this as ISecondsDisplayFormat).DisplayFormat;
                cell.Format = secFormat;
                break;
            // The absolute value takes the plain number format for the column type.
            case SecondsDisplayFormat.AbsoluteValue:
                ApplyCellFormat(cell, GetColumnType(cell.DataColumnName));
                break;
            }
        }

        protected DataColumn CreateExternalReferencesColumn(string name)
        {
            // Every new reference cell starts out pointing at the one shared dummyRefs object, so
            // no list is created until something is recorded.
            return new DataColumn(name, typeof(ExternalReferences)) { DefaultValue = dummyRefs };
        }

        protected ExternalReferences GetExternalReferences(SmartRow r, string refColumnName)
        {
            // Null when the table has no such column, which makes both reference methods below
            // return without doing anything.
            int iRefColumn = r.Table.Columns.IndexOf(refColumnName);
            if (iRefColumn == -1) return null;

            ExternalReferences refs = r[iRefColumn] as ExternalReferences;
            // The shared default is swapped for a fresh list before being returned, so additions
            // made through the result do not reach dummyRefs or other rows.
            if (refs == null || refs == dummyRefs)
            {
                refs = new ExternalReferences();
                r[iRefColumn] = refs;
            }

            return refs;
        }

        protected void SetSingleReference(SmartRow groupRow, SmartRow childRow, string colName, string refColName)
        {
            ExternalReferences groupRefs = GetExternalReferences(groupRow, refColName);
            if (groupRefs == null) return;

            // When the child table has no SESSIONID column, the child's own reference list is
            // copied in; otherwise the child's SESSIONID is used, and only when its count in
            // colName is above zero. Either way the group's list is cleared first, so it ends up
            // holding just that source.
            if (childRow.Table.Columns.IndexOf("SESSIONID") == -1)
            {
                ExternalReferences childRefs = childRow[refColName] as ExternalReferences;
                if (childRefs != null)
                {
                    groupRefs.Clear();
                    groupRefs.AddRange(childRefs);
                }
            }
            else if (childRow.AsInt(colName) > 0)
            {
                groupRefs.Clear();
                groupRefs.Add(childRow.AsLong("SESSIONID"));
            }
        }

        protected void SumReferences(SmartRow groupRow, SmartRow childRow, string colName, string refColName)
        {
            ExternalReferences groupRefs = GetExternalReferences(groupRow, refColName);
            if (groupRefs == null) return;

            // Same source rules as SetSingleReference, but references accumulate instead of
            // replacing the group's list; e.g. two session children with counts 1 and 0 add one
            // id.
            if (childRow.Table.Columns.IndexOf("SESSIONID") == -1)
            {
                ExternalReferences childRefs = childRow[refColName] as ExternalReferences;
                if (childRefs != null)
                    groupRefs.AddRange(childRefs);
            }
            else if (childRow.AsInt(colName) > 0)
            {
                groupRefs.Add(childRow.AsLong("SESSIONID"));
            }
        }

        internal override void PostProcessTable(SmartTable t)
        {
            // Nothing to blank when the column applies at every grouping, so the per-row scan is
            // skipped.
            if (AgentApplicable && GroupApplicable)
                return;

            foreach (SmartRow r in t.Rows)
                CheckApplicability(r);
        }

        /// <summary>
        /// Shared sentinel compared by reference in GetExternalReferences; it must stay empty,
        /// since every new reference cell starts with it.
        /// </summary>
        protected static ExternalReferences dummyRefs = new ExternalReferences();
    }
}
