/*
 * Base class for column extenders, which add computed columns for a report column. Assigning
 * ReportColumn copies the element's extender parameters, by name and through reflection, onto this
 * object's public string or bool properties. CreateSmartTableColumns drops the columns created
 * earlier, asks the subclass for new ones, records them as owned and builds header rows. The
 * abstract hooks then fill values, add up totals and finish rows. Create builds an extender from a
 * type name, and SetProperties loads its settings from XML or falls back to defaults.
 */
using MXreport.DisplayFormats;
using MXreport.ReportDataView;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Xml.Serialization;
using Cyronex.Utils.Logger;

namespace MXreport.TemplateElements
{
    [Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    abstract class ReportColumnExtender
    {
        protected ReportColumnExtender()
        {
        }

        /// <summary>
        /// These are static fields of the base class, so any assignment to them changes the value
        /// for every extender type at once.
        /// </summary>
        protected static string PercentFormat = "{0:F2}%";
        protected static string DecimalFormat = "{0:F2}"; //should be overriden in inherited classes with a proper default value depending on extender type
        protected static string NullDisplayValue = "---";

        private ReportColumn reportColumn;
        /// <summary>
        /// Reference to report column object which owns this extender and can be accessed when column statuses changed.
        /// Also used to refer to attributes of an original or aggregated column.
        /// May be left null, in this case specific functions should handle this gracefully.
        /// </summary>
        internal ReportColumn ReportColumn 
        { 
            get => reportColumn; 
            set 
            {
                reportColumn = value;
                // GetType reads the runtime subclass, so properties declared by concrete extenders
                // are found.
                PropertyInfo[] properties = GetType().GetProperties();
                foreach (ReportColumnExtenderParameter param in reportColumn.Element.ExntederParameters)
                {
                    // A parameter matches only a public property with exactly that name and of
                    // type string or bool; names with no match are logged and skipped.
                    var property = properties.Where(p => (p.PropertyType == typeof(string) || p.PropertyType == typeof(bool)) && p.Name == param.FieldName).FirstOrDefault();
                    if (property == null)
                    {
                        Logger.Error($"Property: {param.FieldName} not found in {GetType().Name}");
                        continue;
                    }
                    if (property.PropertyType == typeof(string))
                    {
                        property.SetValue(this, param.Value);
                    }
                    else if (property.PropertyType == typeof(bool))
                    {
                        // A bool becomes true only for the text True in any letter case; for
                        // example, "TRUE" gives true and "yes" gives false.
                        bool b = param.Value.Equals(true.ToString(), StringComparison.InvariantCultureIgnoreCase);
                        property.SetValue(this, b);
                    }
                }
            }
        }
        private List<ColumnHeaderRow> headerRows = new List<ColumnHeaderRow>();
        internal List<ColumnHeaderRow> HeaderRows { get => headerRows; set => headerRows = value; }

        internal abstract DataColumn[] GetColumnsToCreate();
        internal abstract void FillDataTabelColumns(SmartRow r);
        internal abstract void CalculateTotals(SmartRow groupRow, SmartRow childRow);
        internal abstract void FinalizeCalculations(SmartRow row);
        internal abstract void CreateHeaderRows();
        internal abstract void SetDefaults();
        internal abstract Type[] GetColumnPropertyTypes();

        /// <summary>
        /// The columns added by the last CreateSmartTableColumns call; they are removed before new
        /// ones are added, so repeated calls do not pile up duplicate columns.
        /// </summary>
        private List<DataColumn> ownColumns = new List<DataColumn>();

        internal virtual void CreateSmartTableColumns(SmartTable t)
        {
            // Uses the virtual GetOwnColumnNames, so an override decides which names are removed.
            foreach (var colName in GetOwnColumnNames())
            {
                var index = t.Columns.IndexOf(colName);
                if (index != -1)
                    t.Columns.RemoveAt(index);
            }
            ownColumns.Clear();

            var newColumns = GetColumnsToCreate();
            ownColumns.AddRange(newColumns);
            t.Columns.AddRange(newColumns);
            // Header rows are built only after the new columns exist in the table.
            CreateHeaderRows();
        }

        /// <summary>
        /// Created column will have name: {columnAlias}$id_{columnId:X2}${functionAlias}
        /// This function will be overriden in some extenders where column name will be simpler, i.e. columnAlias$1
        /// </summary>
        internal static string GetFullColumnName(string columnAlias, string functionAlias, int columnId)
        {
            // Ids are written as uppercase hex of at least two digits; for example, alias Qty,
            // function sum and id 10 give "Qty$id_0A$sum", while id 300 gives "12C".
            return $"{columnAlias}$id_{columnId:X2}${functionAlias}";
        }

        internal virtual string GetFullColumnName(string functionAlias)
        {
            return GetFullColumnName(reportColumn.ColumnAlias, functionAlias, reportColumn.ColumnId);
        }

        internal virtual void PostProcessTable(SmartTable t)
        {
            //not everyone is needed to overide this method
        }

        #region XML Serialization

        internal virtual XElement ToXElement()
        {
            return new XElement("ExtenderProperties");
        }

        internal virtual bool FromXElement(XElement xProperties)
        {
            return true;
        }
        #endregion

        internal virtual string[] GetOwnColumnNames()
        {
            return ownColumns.Select(c => c.ColumnName).ToArray();
        }

        /// <summary>
        /// Returns a new array, so changing it does not change the owned list.
        /// </summary>
        internal DataColumn[] OwnColumns => ownColumns.ToArray();

        public static void SetProperties(ReportColumnExtender extender, XElement xProperties)
        {
            // Defaults are applied when no XML is given or FromXElement returns false. The base
            // FromXElement returns true, so defaults apply to a non-null element only if a
            // subclass override reports failure.
            if (xProperties == null || !extender.FromXElement(xProperties))
            {
                extender.SetDefaults();
            }
        }

        public static ReportColumnExtender Create(string className)
        {
            // Type.GetType with a name that is not assembly-qualified searches only the calling
            // assembly and mscorlib. Null is returned for unknown types and for types not derived
            // from ReportColumnExtender.
            var type = Type.GetType(className.Trim());
            if (type != null && type.IsSubclassOf(typeof(ReportColumnExtender)))
            {
                return (ReportColumnExtender)Activator.CreateInstance(type);
            }
            return null;
        }
    }
}
