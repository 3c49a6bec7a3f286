/*
 * Binds a report element to a grid column and keeps its display name, sorting, grouping, call
 * summary function, footer aggregates, display format and optional extender. FromXElement looks up
 * the element by name, builds the column and then applies the saved attributes in a fixed order;
 * ToXElement writes the same settings back. The footer is a list of aggregates built from what the
 * element's type supports, ticked by matching a comma-separated string of their Formatted names.
 * AggregateFunction describes one footer aggregate and builds or splits summary column names
 * around a delimiter. AggregateFunctionCollection holds those aggregates and reports which are
 * checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MXreport.DisplayFormats;
using MXreport.TemplateElements;
using Cyronex.Utils;
using Cyronex.Utils.Logger;

namespace MXreport {
    /// <summary>
    /// Represent column on a report grid field/column.
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ReportColumn
    {
        public ReportColumn() {}

        /// <summary>
        /// The template and element are stored before InitFooter runs, because the footer list is
        /// built from Element's type. An empty selection string matches no Formatted name, so every
        /// footer entry starts unchecked.
        /// </summary>
        public ReportColumn(Element e, ReportTemplate rt)
        {
            reportTemplate = rt;
            elementName    = e.Name;
            Element        = e;
            DisplayName    = e.DisplayName;
            InitFooter();
        }

        [System.Xml.Serialization.XmlIgnore]
        public int ColumnId { get; set; }
                
        [System.Xml.Serialization.XmlIgnore]
        public Element Element { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string DisplayName
        {
            get
            {
                // A non-empty explicit name wins; an empty one falls back to the element's own
                // display name.
                if (!string.IsNullOrEmpty(displayName))
                    return displayName;
                else if (Element != null)
                    return Element.DisplayName;
                return string.Empty;
            }
            set
            {
                displayName = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public ColumnSortOrder SortingOrder;

        [System.Xml.Serialization.XmlAttribute]
        public CallSummaryFunctionEnum XmlCallSummaryFunction 
        {
            // CSF's getter lazily creates an evaluator, so the stored enum is returned only when
            // the creator yields null.
            get { return CSF == null ? xmlCallSummaryFunction : CSF.Func; }
            set {
                xmlCallSummaryFunction = value;
                // Setting the enum replaces the evaluator at once, so later reads of CSF reflect
                // the new function.
                CSF = CallSummaryEvalCreator.Create(value);
            }
        }
        CallSummaryFunctionEnum xmlCallSummaryFunction;
        
        //for combobox in grid
        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.TypeConverter(typeof(MXreport.Controls.DropDownBoxConvertor))]
        public string CSFDisplayName
        {
            // The grid combobox works with enum descriptions, which are converted to and from
            // CallSummaryFunctionEnum here.
            get { return EnumUtils.GetDescription<CallSummaryFunctionEnum>(XmlCallSummaryFunction); }
            set { XmlCallSummaryFunction = EnumUtils.FromDescription<CallSummaryFunctionEnum>(value); }
        }

        [System.Xml.Serialization.XmlAttribute]
        public bool ReadOnly;

        [System.Xml.Serialization.XmlIgnore]
        public bool GroupBy
        {
            get
            {
                // Grouping is not a stored flag: it is true when the template's GroupedColumns
                // holds a column for the same element.
                return (reportTemplate.GroupedColumns.FindColumnByElement(Element) != null);
            }
            set
            {
                if (value && !GroupBy)
                {
                    // An element with neither a call nor a session counterpart gets a fresh column
                    // at the front of GroupedColumns. Otherwise only this column's field is
                    // flipped, which bypasses the element swap done in the Grouped setter.
                    if (NeedToCloneOnGroupBy)
                    {
                        var newColumn = new ReportColumn(Element, reportTemplate);
                        newColumn.grouped = true;
                        reportTemplate.GroupedColumns.Insert(0, newColumn);
                    }
                    else 
                        grouped = true;
                }
                else if (!value && GroupBy)
                {
                    // On ungrouping, the found column's flag is cleared, and the column is removed
                    // from the list only if it was a clone.
                    var existing = reportTemplate.GroupedColumns.FindColumnByElement(Element);
                    if (existing != null)
                    {
                        existing.grouped = false;
                        if (existing.NeedToCloneOnGroupBy)
                        {
                            reportTemplate.GroupedColumns.Remove(existing);
                        }
                    }
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool NeedToCloneOnGroupBy
        {
            // Cloning is needed only when the element has no CallElement and no SessionElement to
            // switch between.
            get { return (Element.CallElement == null && Element.SessionElement == null); }
        }
        
        [System.Xml.Serialization.XmlAttribute("Grouped")]
        public bool Grouped {
            get {
                return grouped;
            }
            set {
                // Returning early on an unchanged value keeps the element from being swapped
                // twice.
                if (grouped == value)
                    return;

                // Grouping moves Element to its call-level element, and ungrouping asks the report
                // type for the matching session element. The field is updated only after the swap.
                if (!grouped && Element != null && Element.CallElement != null)
                    Element = Element.CallElement;
                else if (grouped && Element != null && ReportType != null) {
                    var sessionColumn = ReportType.GetSessionElement(Element);

                    if (sessionColumn != null)
                        Element = sessionColumn;                        
                }

                grouped = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public bool IsCallSummary;

        [System.Xml.Serialization.XmlAttribute]
        public bool ShowEmptyValues
        {
            get { return showEmptyValues; }
            set { showEmptyValues = value; }
        }

        /// <summary>
        /// Display formats supported by column.
        /// </summary>
        public DisplayFormat DisplayFormat {
            get {
                // When the element narrows the formats its type offers, the stored value is
                // ignored. The first non-None format in enum value order whose bits all lie in the
                // element's formats is returned.
                if (Element.SupportedFormats != Element.Type.SupportedFormats) {
                    if (Element.SupportedFormats != DisplayFormat.None) {
                        foreach (var v in Enum.GetValues(typeof(DisplayFormat))) {
                            var format = (DisplayFormat)v;
                            if (format != DisplayFormat.None && (format & Element.SupportedFormats) == format) {
                                return format;
                            }
                        }
                    }        
                }

                // A stored None defers to the type's default format, when the type has one.
                if (displayFormat == DisplayFormat.None && Element.Type.DefaultFormat != DisplayFormat.None) {
                    return Element.Type.DefaultFormat;
                }

                return displayFormat;
            }

            set {
                // The field is reset first, so a rejected value leaves None behind before the
                // exception is thrown.
                displayFormat = DisplayFormat.None;
                if (value == DisplayFormat.None) {
                    displayFormat = DisplayFormat.None;
                    return;
                }

                // Any shared bit is enough, so a combined value overlapping the element's formats
                // in a single flag is accepted whole.
                if (Element != null && ((Element.SupportedFormats & value) > 0)) {
                    displayFormat = value;
                    return;
                }

                throw new ApplicationException("Display Format is not supported by this Element");
            }
        }

        public override string ToString()
        {
            return Element.DisplayName;
        }

        public string Name {
            get { 
                // Without an element, the name read from XML or set directly is returned.
                if (Element != null) 
                    return Element.Name;
                else 
                    return elementName;
            }
            set {
                elementName = value;
            }
        }

        /// <summary>
        /// Returns the alias of the call summary element (call query column) instead of the regular one (session query column), if available.
        /// </summary>
        public string CallSummaryColumnAlias {
            get {
                // The call-level alias is used when the element has a call counterpart; otherwise
                // the session alias from ColumnAlias is used.
                return (Element.CallElement != null) ? Element.CallElement.Alias : ColumnAlias;
            }
        }

        public string CallSummaryDisplayColumnAlias
        {
            get
            {
                return (Element.CallElement != null) ? Element.CallElement.DisplayColumnAlias : DisplayColumnAlias;
            }
        }

        public string DisplayColumnAlias
        {
            get { return Element.DisplayColumnAlias; }           
        }

        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.TypeConverter(typeof(MXreport.Controls.FooterCollectionConvertor))]
        [System.ComponentModel.Editor(typeof(MXreport.Controls.AggregateEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public AggregateFunctionCollection Footer
        {
            get { return footer; }
            set { footer = value; }
        }

        [System.Xml.Serialization.XmlAttribute("Footer")]
        public string XmlFooter {
            get {
                // With no footer entries, the raw string kept from XML is returned. Otherwise the
                // checked entries are joined: two checked entries formatted "A" and "B[x]" give
                // "A,B[x]".
                if (Footer.Count == 0) return xmlFooter;
                string result = string.Empty;
                foreach (var f in Footer) {
                    if (f.Checked) {
                        if (result != string.Empty) result += ",";
                        result += f.Formatted;
                    }
                }
                return result;
            }
            set { 
                // Only the raw string is kept; the Footer list is not rebuilt from it.
                xmlFooter = value;
            }
        }
        string xmlFooter = string.Empty;

        [System.Xml.Serialization.XmlAttribute]
        public bool HideDuplicates
        {
            get
            {
                // A null field means no explicit setting, so the element's default applies. Once
                // set, even to false, the column's own value wins.
                return hideDuplicates ?? Element.HideDuplicates;
            }
            set
            {
                hideDuplicates = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore]
        public string ColumnAlias
        {
            // string.Format turns a null alias into an empty string.
            get { return string.Format("{0}", Element.Alias); }
        }

        public ReportTemplate Template
        {
            get { return reportTemplate; }
        }

        internal ReportColumnExtender Extender
        {
            get
            {
                // The extender is created on first access from the element's class name, given a
                // back reference and then the properties saved in XML. Reading it before
                // FromXElement stores extenderProperties passes null properties. If creation
                // returns null, it is tried again on the next access.
                if (extender == null && !String.IsNullOrEmpty(Element.ExtenderClassName))
                {
                    extender = ReportColumnExtender.Create(Element.ExtenderClassName);
                    if (extender != null) {
                        extender.ReportColumn = this;                  
                        ReportColumnExtender.SetProperties(extender, extenderProperties);
                    }
                }
                return extender;
            }
            set
            {
                extender = value;
            }
        }

        private string displayName;
        private ReportTemplate reportTemplate;
        private AggregateFunctionCollection footer = new AggregateFunctionCollection();
        private bool showEmptyValues = true;
        private XElement extenderProperties;
        private ReportColumnExtender extender;
        private string elementName;
        private DisplayFormat displayFormat;
        private bool grouped;
        private CallSummaryEvaluatorBase csf;
        private bool? hideDuplicates;

        [System.Xml.Serialization.XmlIgnore]
        public CallSummaryEvaluatorBase CSF
        {
            get {
                // With no explicit function (None), the element's default call summary function is
                // used.
                if (csf == null)
                    csf = (xmlCallSummaryFunction == CallSummaryFunctionEnum.None) ?
                        CallSummaryEvalCreator.Create(Element.DefaultCallSummaryFunction) :
                        CallSummaryEvalCreator.Create(xmlCallSummaryFunction);
                return csf;
            }
            private set
            {
                csf = value;
            }
        }

        private void InitFooter() { InitFooter(string.Empty); }

        private void InitFooter(string selectedFooters)
        {
            // Clearing first lets a second call replace the list rather than append to it.
            footer.Clear();

            // Names are compared whole against each aggregate's Formatted value, so
            // "Dictionary[X]" ticks only the dictionary entry for X.
            var selected = selectedFooters.Split(',');
            if (Element != null) {
                foreach (var n in Element.Type.GetSupportedAggregateList()) {
                    footer.Add(new AggregateFunction(n));
                    footer.Last().Checked = selected.Contains(n.Formatted);
                }
            }
        }

        public static ReportColumn FromXElement(XElement xColumn, ReportTemplate rt)
        {
            // Returns null when no element matches; GetElementByName logs a warning in that case.
            if (GetElementByName(rt, XmlUtils.SafeAttribute(xColumn, "Name")) == null) {
                return null;
            }

            // The constructor sets the element, display name and an unchecked footer; the
            // attributes below then override them.
            var reportColumn = new ReportColumn(GetElementByName(rt, XmlUtils.SafeAttribute(xColumn, "Name")), rt);
            // element name and DisplayName set in the constructor!
            reportColumn.SortingOrder      = XmlUtils.SafeAttributeEnum<ColumnSortOrder>(xColumn, "SortingOrder");
            reportColumn.ReadOnly          = XmlUtils.SafeAttributeBool(xColumn, "ReadOnly");
             
           
            reportColumn.IsCallSummary     = XmlUtils.SafeAttributeBool(xColumn, "IsCallSummary");
            reportColumn.DisplayName       = XmlUtils.SafeAttribute(xColumn,     "DisplayName");
            // Only an explicit attribute sets the evaluator; without it CSF falls back lazily to
            // the element's default.
            if (xColumn.Attribute("XmlCallSummaryFunction") != null) {
                reportColumn.CSF = CallSummaryEvalCreator.Create(XmlUtils.SafeAttributeEnum<CallSummaryFunctionEnum>(xColumn, "XmlCallSummaryFunction"));
            }
            // Grouped may swap Element to its call-level element. InitFooter runs after it, so the
            // footer list comes from the swapped element's type.
            reportColumn.Grouped           = XmlUtils.SafeAttributeBool(xColumn, "Grouped");
            reportColumn.ShowEmptyValues   = XmlUtils.SafeAttributeBool(xColumn, "ShowEmptyValues");
            // The footer is rebuilt here from the saved comma-separated names, ticking the
            // matching entries.
            reportColumn.InitFooter(XmlUtils.SafeAttribute(xColumn, "Footer"));
            reportColumn.HideDuplicates    = XmlUtils.SafeAttributeBool(xColumn, "HideDuplicates");
            reportColumn.ShowFooter        = XmlUtils.SafeAttributeBool(xColumn, "ShowFooter");
            reportColumn.ShowHeader        = XmlUtils.SafeAttributeBool(xColumn, "ShowHeader");
            // The DisplayFormat setter throws if the saved format is not supported by the element.
            reportColumn.DisplayFormat     = XmlUtils.SafeElementEnum<DisplayFormat>(xColumn, "DisplayFormat");
            // Stored last so that the lazily created extender can pick these properties up.
            reportColumn.extenderProperties = xColumn.Element("ExtenderProperties");


            return reportColumn;
        }

        internal XElement ToXElement()
        {
            // Name is taken from the current Element, which after grouping may be the call-level
            // element.
            XElement result =
                new XElement("Column", 
                     new XAttribute("SortingOrder",     SortingOrder),
                     new XAttribute("ReadOnly",         ReadOnly),
                     new XAttribute("IsCallSummary",    IsCallSummary),
                     new XAttribute("DisplayName",      DisplayName),
                     new XAttribute("Grouped",          Grouped),
                     new XAttribute("ShowEmptyValues",  showEmptyValues), 
                     new XAttribute("Footer",           GetSelectedFooters()),
                     new XAttribute("HideDuplicates",   HideDuplicates),
                     new XAttribute("ShowFooter",       showFooter),
                     new XAttribute("ShowHeader",       showHeader),
                     new XAttribute("Name",             Element.Name),    
                     new XElement  ("DisplayFormat",    DisplayFormat)
                     );

            // Reading CSF creates the default evaluator if needed, so the function is written
            // whenever the creator returns one.
            if (CSF != null)
                result.Add(new XAttribute("XmlCallSummaryFunction",  CSF.Func));
            
            // Reading Extender here may create the extender for the first time.
            if (Extender != null) {
                XElement extender = Extender.ToXElement();
                if (extender != null)
                    result.Add(extender);
            }

            return result;
        }
        
        /// <summary>
        /// Same join as XmlFooter, but an empty footer list gives an empty string rather than the
        /// raw XML value.
        /// </summary>
        private string GetSelectedFooters()
        {
            if (Footer.Count == 0)
                return string.Empty;
   
            string result = string.Empty;

            foreach (var f in Footer)
            {
                if (f.Checked)
                {
                    if (result != string.Empty)
                        result += ",";
                    result += f.Formatted;
                }
            }
            return result;
        }

        private static Element GetElementByName(ReportTemplate rt, string elementName)
        {
            Element element = rt.ReportType.FindElementByName(elementName);
            // An unknown name starting with "CAD_" gets a placeholder element in the "CAD"
            // category against the first query, named by the text after the prefix, e.g.
            // "CAD_Zone" becomes "Zone". It is marked in its display name and made visible in all
            // places.
            if (element == null && elementName.StartsWith("CAD_"))
            {
                element = rt.Schema.CreateCADElement(rt.ReportType.ElementCategories.FindByName("CAD"), rt.ReportType.Queries[0], elementName.Substring("CAD_".Length));
                element.DisplayName += " [CAD field missed]";
                element.Visibility = ElementVisibility.All;
            }
            if (element == null)
            {
                Logger.Warning("Element " + elementName + " not found in the Element Collection", "GetElementByName");
            }
            return element;
        }

        private ReportTemplateType ReportType
        {
            get { return reportTemplate.ReportType; }
        }
        bool showFooter = true;

        [System.Xml.Serialization.XmlAttribute]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Show Footer")]
        public bool ShowFooter
        {
            get { return this.showFooter; }
            set { this.showFooter = value; }
        }

        bool showHeader = true;

        [System.Xml.Serialization.XmlAttribute]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DisplayName("Show Header")]
        public bool ShowHeader
        {
            get { return this.showHeader; }
            set { this.showHeader = value; }
        }
    }

    /// <summary>
    /// Represent one of AggregateFunction on the report column footer, each report column may have multiple footers
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class AggregateFunction
    {
        /// <summary>
        /// Separates a column alias from the aggregate name in summary column names.
        /// </summary>
        const string COLUMN_FUNCTION_DELIMITER = "_xx_";

        public AggregateFunctions Type { get; private set; }
        public string DisplayName { get; private set; }
        public string DictionaryValue { get; private set; }

        public bool Checked { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }

        public string Formatted
        {
            get
            {
                // The enum name alone, or with the dictionary value in brackets for dictionary
                // types: Dictionary with value X gives "Dictionary[X]".
                string name = Enum.GetName(typeof(AggregateFunctions), Type);
                if (Type == AggregateFunctions.Dictionary || Type == AggregateFunctions.DictionaryPrc)
                    name += "[" + DictionaryValue + "]";
                return name;
            }
        }
 
        public static string UndecorateSummaryColumnName(string colName, out string aggrFunction)
        {
            aggrFunction = string.Empty;
            // Splits at the first delimiter. The part returned through aggrFunction keeps the
            // delimiter: "Dur_xx_Sum" returns "Dur" with aggrFunction "_xx_Sum".
            int len = colName.IndexOf(COLUMN_FUNCTION_DELIMITER);
            if (len != -1)
            {
                aggrFunction = colName.Substring(len, colName.Length - len);
                return colName.Substring(0, len);
            }
            return colName;
        }

        public string DecorateSummaryColumnName(string columnAlias)
        {
            // Count ignores the alias. For DictionaryPrc the " (%)" suffix added by the
            // constructor becomes "_prc": alias "A" with display name "Busy (%)" gives
            // "A_xx_Busy_prc".
            if (Type == AggregateFunctions.Count) return "Count";
            return string.Format("{0}{1}{2}", columnAlias, COLUMN_FUNCTION_DELIMITER, (Type == AggregateFunctions.DictionaryPrc) ? DisplayName.Replace(" (%)", "_prc") : DisplayName);
        }

        public string GetColumnTitle(string columnTitle)
        {
            // Dictionary aggregates are titled by their own name; the others put the column title
            // and aggregate name on separate lines.
            if (Type == AggregateFunctions.Count) return "Count";
            if (Type == AggregateFunctions.Dictionary || Type == AggregateFunctions.DictionaryPrc)
                return DisplayName;
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}{1} {2}", columnTitle, Environment.NewLine, DisplayName);
        }

        public string FooterLabel
        {
            get { return (DisplayName + ":"); }
        }

        /// <summary>
        /// Copies every field, including the checked state, into a new instance.
        /// </summary>
        public AggregateFunction(AggregateFunction prototype)
        {
            this.Type = prototype.Type;
            this.DisplayName = prototype.DisplayName;
            this.DictionaryValue = prototype.DictionaryValue;
            this.Checked = prototype.Checked;
        }

        public AggregateFunction(AggregateFunctions type, string displayName, string dictionaryValue)
        {
            this.Type = type;
            this.DisplayName = displayName;
            this.DictionaryValue = dictionaryValue;
            // This suffix is what DecorateSummaryColumnName later swaps for "_prc".
            if (type == AggregateFunctions.DictionaryPrc) this.DisplayName += " (%)";
        }

        public AggregateFunction(AggregateFunctions type)
        {
            this.Type = type;
            // The display name comes from the enum description; DictionaryValue stays null.
            this.DisplayName = EnumUtils.GetDescription<AggregateFunctions>(type);
        }

    }

    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class AggregateFunctionCollection : List<AggregateFunction>
    {
        public override string ToString()
        {
            // Checked entries' display names joined with ", ", or empty when none is checked.
            string value = string.Empty;
            foreach (var v in this)
            {
                if (v.Checked)
                {
                    if (!string.IsNullOrEmpty(value)) value += ", ";
                    value += v.DisplayName;
                }
            }
            return value;
        }

        public List<AggregateFunction> Checked()
        {
            // Returns a new list, so changing it does not change the collection.
            return (from c in this where c.Checked select c).ToList<AggregateFunction>();
        }
    }
}
