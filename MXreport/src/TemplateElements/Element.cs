/*
 * Describes one report template element: the SQL expressions used to select it and to build
 * conditions on it, its display formats, category, type and the call summary functions it allows.
 * SelectionField, ConditionField and ConditionField2 return stored text after '#dictionary#'
 * substitution, and each condition field falls back to the one before it when unset.
 * GetSelectionSql combines the selection expression, the table alias substitution from TableAlias
 * and the quoted Alias into one select-list item. Setting Category or Type also writes
 * CategoryName or TypeName, which are the serialized forms. SupportedFormats and
 * DisplayColumnAlias read Type, and AuxiliaryList reads Schema, so these must be assigned first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.ComponentModel;
using System.Xml.Serialization;

using MXreport.DisplayFormats;

using Cyronex.Utils.Logger;
using Cyronex.Utils;
using Cyronex.FRUtils;

using MXreport.UI.TemplateElements;
using MXreport;

namespace MXreport.TemplateElements
{
    [Serializable]
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class Element
    {
        public string Name;
        public string DisplayName;

        private string selectionField;

        [XmlElement]
        public string SelectionField 
        { 
            get => CheckDictionaryMacros(selectionField);
            set => selectionField = value;
        }

        private string conditionField;

        [XmlElement]
        public string ConditionField
        {
            // Unset condition text falls back to SelectionField, so a plain element uses the same
            // expression for selecting and for filtering.
            get => conditionField != null ? CheckDictionaryMacros(conditionField) : SelectionField;
            set => conditionField = value;
        }

        [XmlElement("ExtenderClassName")]
        public string ExtenderClassName { get; set; }

        private string conditionField2;
        [XmlElement]
        public string ConditionField2
        {
            // Falls back to ConditionField, which may in turn fall back to SelectionField.
            get => conditionField2 != null ? CheckDictionaryMacros(conditionField2) : ConditionField;
            set => conditionField2 = value;
        }

        public string Tag { get; set; }
        public string Description { get; set; }
        // String that used to replace '#tbl{i}#' i - is a number of table alias in TableAliases list
        public string TableAlias { get; set; }

        public ConditionSqlGeneratingMethod ConditionType;

        [XmlElement]
        public bool HideDuplicates;

        [XmlElement("Type")]
        public string TypeName { get; set; }

        [XmlElement("Category")]
        public string CategoryName { get; set; }

        [XmlElement("AuxiliaryList")]
        public string AuxiliaryListName { get; set; }

        [XmlElement("ElementForAggregating")]
        public string ElementNameForAggregating { get; set; }

        Element callElement;
        Element sessionElement;

        [XmlIgnore]
        public Element CallElement
        {
            get => callElement;
            set
            {
                callElement = value;
                // Linking a call element clears SupportedCSF, so SupportedCSFCollection then
                // yields only enum members equal to zero, if there are any; assigning null leaves
                // SupportedCSF as it was.
                if (value != null)
                {
                    SupportedCSF = CallSummaryFunctionEnum.None;
                }
            }
        }

        [XmlIgnore]
        public Element SessionElement
        {
            get => sessionElement;
            set
            {
                sessionElement = value;
                // Same rule as CallElement: a linked session element clears the allowed call
                // summary functions.
                if (value != null)
                {
                    SupportedCSF = CallSummaryFunctionEnum.None;
                }
            }
        }

        [XmlElement("MultipleValues")]
        public bool MultipleValues { get; set; }
        [XmlIgnore]
        public MXreport.UI.TemplateElements.AuxiliaryList AuxiliaryList => Schema.AuxiliaryLists.FindDirectoryByName(AuxiliaryListName);

        [XmlElement("ExpandElements")]
        public bool? ExpandElements;

        public IQueryable<CallSummaryFunctionEnum> SupportedCSFCollection()
        {
            var listSupportedCSF = Enum.GetValues(typeof(CallSummaryFunctionEnum)).AsQueryable().Cast<CallSummaryFunctionEnum>();

            // Keeps each enum member whose bits are all present in SupportedCSF. With the default
            // EmptyValue | FirstFound | LastFound, each of those three passes, as does any member
            // built only from those bits.
            var supp = listSupportedCSF.Where(x => ((SupportedCSF & x) == x));

            return supp;
        }

        public string Alias => StrUtils.ConvertNonAlphaNumeric(Name);

        [XmlIgnore]
        public ElementCategory Category 
        { 
            get => category; 
            set
            {
                System.Diagnostics.Debug.Assert(value != null, "Category for element " + Alias + " not found");
                // The value is stored before the null check, so a null category is kept and only
                // logged. A non-null category gets this element appended to its elements list
                // once, and its name is copied into CategoryName for serialization.
                category = value; 
                if(category == null)
                {
                    Logger.Error("empty category. element: " + Name);
                    return;
                }
                if (category.elements.IndexOf(this) == -1)
                    category.elements.Add(this);
                if (value != null)
                    CategoryName = value.Name;
                else
                    CategoryName = "";
            } 
        }

        DisplayFormat supportedFormats;

        [XmlIgnore]
        public DisplayFormat SupportedFormats
        {
            // Zero means no override, and the element's Type supplies the formats; Type must be
            // set in that case.
            get => supportedFormats != 0 ? supportedFormats : Type.SupportedFormats;
            set => supportedFormats = value;
        }

        public ElementVisibility Visibility = ElementVisibility.Selection | ElementVisibility.Condition | ElementVisibility.Sorting;

        [XmlElement("SupportedCallSummaryFunctions")]
        public CallSummaryFunctionEnum SupportedCSF = CallSummaryFunctionEnum.EmptyValue | CallSummaryFunctionEnum.FirstFound | CallSummaryFunctionEnum.LastFound;

        [XmlElement("DefaultCallSummaryFunction")]
        public CallSummaryFunctionEnum DefaultCallSummaryFunction = CallSummaryFunctionEnum.FirstFound;

        /// <summary>
        /// True only when the formats are nonzero and have no bit outside Date; Date combined with
        /// any other format gives false. IsPeriodOfTime and IsTimeSlice use the same subset test.
        /// </summary>
        public bool IsDate => (SupportedFormats & DisplayFormat.Date) == SupportedFormats && SupportedFormats != 0;

        [XmlIgnore]
        public bool IsGlobalDateSpan => Name == "GLOBAL_DATE_SPAN";

        [XmlIgnore]
        public bool IsGlobalTimeFrame => Name == "GLOBAL_TIME_FRAME";

        [XmlIgnore]
        public bool IsAgentGlobalDateSpan => Name == "AGENT_GLOBALDATESPAN";

        [XmlIgnore]
        public bool IsPeriodOfTime => (SupportedFormats & DisplayFormat.PeriodOfTime) == SupportedFormats && SupportedFormats != 0;

        [XmlIgnore]
        public bool IsTimeSlice => (SupportedFormats & DisplayFormat.TimeSlices) == SupportedFormats && SupportedFormats != 0;

        public override string ToString()
        {
            return DisplayName;
        }

        [XmlIgnore]
        public ElementType Type
        {
            get => type;
            set
            {
                type = value;
                if (value != null)
                    TypeName = value.Name;
                else
                    TypeName = "";
            }
        }

        public string DisplayColumnAlias
        {
            get
            {
                // An element whose type decodes values through a dictionary or applies display
                // formats gets a separate formatted column: Alias X becomes X_Formatted.
                if (Type.Dictionary.Count > 0 || Type.SupportedFormats != 0)
                    return Alias + "_Formatted";
                else
                    return Alias;
            }
        }

        public ElementCalculationMethod CalculationMethod
        {
            get => calculationMethod;
            set => calculationMethod = value;
        }

        /// <summary>
        /// get value from Dictinoary by key, where key is #dictionary# in SelectionField or ConditionField
        /// </summary>
        [XmlIgnore]
        public int CalculationEvaluatedValue = -1;

        private string CheckDictionaryMacros(string s)
        {
            // Substitution only happens when a calculation method is set. The inserted text is
            // CalculationEvaluatedValue, which stays -1 until it is assigned; 'col_#dictionary#'
            // with value 3 gives 'col_3'.
            if (CalculationMethod != ElementCalculationMethod.None)
                return s.Replace("#dictionary#", CalculationEvaluatedValue.ToString());
            else
                return s;
        }

        public new Element MemberwiseClone()
        {
            // Shallow copy: reference fields such as Children, ExntederParameters, Schema and the
            // linked elements are shared with the original.
            return (Element)base.MemberwiseClone();
        }

        [XmlArray("ExtenderParameters")]
        [XmlArrayItem("ExtenderParameter")]
        public ReportColumnExtenderParameterCollection ExntederParameters = new ReportColumnExtenderParameterCollection();

        public void MergeXMLFields(Element dst)
        {
            foreach (FieldInfo fi in this.GetType().GetFields())
            {
                // Fills each public field of dst that is null from this element, skipping readonly
                // and [XmlIgnore] fields. Value-type fields box to non-null and so are never
                // copied; nullable ones such as ExpandElements are copied only when dst has no
                // value.
                bool needToSet = !fi.IsInitOnly;
                foreach (object obj in fi.GetCustomAttributes(false))
                    if (obj is XmlIgnoreAttribute)
                    {
                        needToSet = false;
                        break;
                    }
                if (needToSet && fi.GetValue(dst) == null)
                    fi.SetValue(dst, fi.GetValue(this));
            }
            foreach (PropertyInfo fi in this.GetType().GetProperties())
            {
                // Reading a getter such as SelectionField runs macro substitution, so the stored
                // text is copied for those properties instead.
                bool needToSet = fi.CanWrite && fi.CanRead;
                foreach (object obj in fi.GetCustomAttributes(false))
                    if (obj is XmlIgnoreAttribute)
                    {
                        needToSet = false;
                        break;
                    }
                // The null test reads dst through its getters, so dst's ConditionField counts as
                // set whenever dst has a SelectionField. Read-only properties such as Alias, and
                // [XmlIgnore] ones, are skipped.
                if (needToSet && fi.GetValue(dst, null) == null)
                    fi.SetValue(dst, GetStoredValue(this, fi), null);
            }
        }

        private static object GetStoredValue(Element e, PropertyInfo fi)
        {
            // Returns the raw backing text of the three macro properties, so dst receives
            // unsubstituted '#dictionary#' markers; every other property is read through its
            // getter.
            switch (fi.Name)
            {
                case nameof(SelectionField): return e.selectionField;
                case nameof(ConditionField): return e.conditionField;
                case nameof(ConditionField2): return e.conditionField2;
                default: return fi.GetValue(e, null);
            }
        }
        public Element()
        {
        }
        public Element(Schema schema)
        {
            Schema = schema;
        }

        [XmlIgnore]
        public Element Parent;

        [XmlIgnore]
        public List<Element> Children;

        [XmlIgnore]
        public Query Query;

        public string GetSelectionSql()
        {
            string result = String.Empty;
            // Both branches give the same text when TableAlias is empty, because
            // ReplaceTableAliases then returns its input unchanged.
            if (string.IsNullOrEmpty(TableAlias))
                result = SelectionField + " AS " + StrUtils.QuoteStr(this.Alias, "\"");
            else
                result = ReplaceTableAliases(SelectionField) + " AS " + StrUtils.QuoteStr(this.Alias, "\"");

            // The item has the form 'expression AS alias', with the alias quoted through
            // StrUtils.QuoteStr using a double quote, and the combined text passes through
            // CheckDictionaryMacros once more.
            result = CheckDictionaryMacros(result);
            return result;
        }

        public string ReplaceTableAliases(String sourceStr)
        {
            if (String.IsNullOrEmpty(TableAlias))
                return sourceStr;
            // TableAlias is a comma list: entry 0 replaces '#tbl#' and entry i replaces
            // '#tbl{i}#'. For example, 'c,a' turns '#tbl#.id = #tbl1#.id' into 'c.id = a.id'.
            // Entries are not trimmed, so spaces after commas end up in the SQL.
            string[] aliases = TableAlias.Split(',');
            for (int i = 0; i < aliases.Length; ++i)
            {
                if (i == 0)
                {
                    sourceStr = sourceStr.Replace("#tbl#", aliases[i]);
                }
                else
                {
                    sourceStr = sourceStr.Replace(String.Format("#tbl{0}#", i), aliases[i]);
                }
            }

            return sourceStr;
        }

        public void FillTablesFromAliases(List<string> tables)
        {
            if (string.IsNullOrEmpty(TableAlias))
                return;
            string[] aliases = TableAlias.Split(',');
            foreach(string alias in aliases)
            {
                // The alias 's' is never added to the table list; every other entry goes through
                // ListUtils.Add.
                if (alias != "s")
                {
                    ListUtils.Add(tables, alias, true);
                }

            }
        }

        private string GetAliasFromFieldName(string fieldname)
        {
            // Returns the part after the last dot, so 't.col' gives 'col'; a name without dots is
            // returned whole.
            string[] t = fieldname.Split('.');
            string alias = t[t.Length - 1];
            return alias;
        }

        Schema schema;

        public Schema Schema
        {
            get => schema;
            set => schema = value;
        }

        ElementType type;

        [XmlIgnore]
        ElementCalculationMethod calculationMethod;
        private ElementCategory category;

    }
}
