/*
 * Holds one report definition read from an XML template file: the report type resolved through a
 * Schema, its columns split into grouped and plain sets, a chart, a tree of condition groups and
 * page settings. CreateFromFile loads the document, and FromXElement looks up the class registered
 * for the ReportType attribute, creates it, sets Schema and then calls LoadFromXElement, which
 * needs Schema to resolve the report type. Before generation, ApplyConditions copies command-line
 * values onto parameter clauses, CheckConditions validates them, and BeforeReportGeneration fills
 * DateTimeRestrictions. BuildSqlQueries then asks the subclass for one builder per query. Save,
 * SaveAs and Clone all go through ToXElement, and Clone reloads that XML to get a copy.
 */
namespace MXreport
{
    using MXreport.Controls;
    using MXreport.Scheduler;
    using MXreport.TemplateElements;
    using Cyronex.Utils;
    using Cyronex.Utils.Logger;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing.Printing;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using System.Xml.Serialization;

    public abstract class ReportTemplate
    {
        /// <summary>
        /// Gets the start and end date/time of the Global date frame
        /// </summary>
        /// <returns></returns>
        public string GetGlobalDateSpan()
        {
            // Stays empty when the conditions hold no global date frame clause, so callers get ""
            // rather than null.
            string ret = string.Empty;

            var globalDateClause = Conditions.GetGlobalDateFrameClause();
            if (globalDateClause != null)
            {
                ret = globalDateClause.GetOperatorAndValueForDisplay();
            }

            return ret;
        }

        /// <summary>
        /// The restrictions of operators From and To defined by the global start and end date
        /// </summary>
        public GlobalDateTimeRestrictions DateTimeRestrictions { get; private set; }

        /// <summary>
        /// Sets the DateTimeRestrictions with the global start and end date
        /// </summary>
        private void RefreshDateTimeRestrictions()
        {
            // Both pairs come from the condition tree through out parameters; the four values are
            // then packed into the restriction struct.
            DateTime startDate;
            DateTime endDate;
            Conditions.GetGlobalDateSpan(out startDate, out endDate);
            
            DateTime startTime;
            DateTime endTime;
            Conditions.GetGlobalTimeFrame(out startTime, out endTime);
            Logger.Info($"[RefreshDateTimeRestrictions] Original: startDate={startDate}, endDate={endDate}, startTime={startTime}, endTime={endTime}");
            // Stop the Report using only dates, to avoid this: SELECT ...from 2021-12-01 08:00:00 to 2022-01-01 08:00:00...
            // Now: SELECT ...from 2021-12-01 08:00:00 to 2021-12-01 07:59:59...
            endTime = endTime.AddSeconds(-1);

            // The constructor also replaces an end date later than DateTime.Now with the current
            // time, so the Modified log line can differ from the Original in both end date and end
            // time.
            DateTimeRestrictions = new GlobalDateTimeRestrictions(startDate, endDate, startTime, endTime);
            Logger.Info($"[RefreshDateTimeRestrictions] Modified: startDate={DateTimeRestrictions.StartDate}, endDate={DateTimeRestrictions.EndDate}, startTime={DateTimeRestrictions.StartTime}, endTime={DateTimeRestrictions.EndTime}");
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Flag combination used until LoadFromXElement overwrites it with the ReportViews
        /// attribute.
        /// </summary>
        ReportView reportViews = ReportView.Summary | ReportView.Chart | ReportView.DetailCollapsed;
        bool useDefaultPageSettings = true;
        /// <summary>
        /// Static, so it is read from the default printer once and shared by every template; the
        /// PaperSize getter falls back to it.
        /// </summary>
        public static PageSettings DefaultPageSettings = new PrinterSettings().DefaultPageSettings;
        /// <summary>
        /// Resolved from Schema during loading; GetElementsForQuery, ColumnsByQuery and
        /// BuildSqlQueries index its Queries list by position.
        /// </summary>
        public MXreport.TemplateElements.ReportTemplateType ReportType;
        public MXreport.TemplateElements.Schema Schema { get; private set; }

        public bool IsBaseTemplate { get; private set; }
        public DateTime GeneratedTime { get; private set; }
        public string GenerateBy { get; private set; }

        public string Title { get; set; }
        public bool ShowPageNumbers { get; set; }
        public bool ShowReportName { get; set; }
        public bool ShowPrintDate { get; set; }
        public bool ShowTableHeadersOnEachPage { get; set; }
        public bool ShowEmptyLines { get; set; }

        public MXreport.TemplateElements.ChartElement Chart { get; private set; }

        public ConditionClauseGroupCollection Conditions { get; private set; }

        public ReportView ReportViews { get => reportViews; set => reportViews = value; }

        PageOrientation pageOrientation;
        public PageOrientation PageOrientation
        {
            get => pageOrientation;
            set => pageOrientation = value;
        }

        public bool UseDefaultPageSettings
        {
            get => useDefaultPageSettings;
            set => useDefaultPageSettings = value;
        }

        PaperSize paperSize;
        public PaperSize PaperSize
        {
            get
            {
                // With UseDefaultPageSettings set, a stored size is hidden but kept, and
                // ToXElement writes the field, so it survives a save.
                if (paperSize == null || UseDefaultPageSettings)
                    return DefaultPageSettings.PaperSize;
                return paperSize;
            }
            set => paperSize = value;
        }

        Margins margins;
        public Margins Margins
        {
            get
            {
                // Default page settings give 50 on every side and keep the stored margins.
                if (UseDefaultPageSettings)
                    return new Margins(50, 50, 50, 50);
                // The fallback is stored in the field, so changes made to the returned object
                // persist; in the default-settings branch above a fresh object is returned each
                // time and changes to it are lost.
                if (margins == null)
                {
                    margins = new Margins(50, 50, 50, 50);
                    return margins;
                }
                return margins;
            }
            set => margins = value;
        }

        /// <summary>
        /// Creates the SQL query builder for a query of the report type
        /// </summary>
        protected abstract MXreport.TemplateElements.SqlQueryBuilder CreateSqlQueryBuilder(MXreport.TemplateElements.Query q);

        /// <summary>
        /// Records when and by which OS user the report was produced; nothing in this class writes
        /// these values to XML.
        /// </summary>
        public void AssignReportGeneratedProperties()
        {
            GeneratedTime = DateTime.Now;
            GenerateBy = Environment.UserName;
        }
        
        /// <summary>
        /// Walks AllColumns, grouped first and then plain, and keeps a column when its Grouped flag
        /// matches a requested kind. It yields the query's own element with the same name, not the
        /// column's element, and skips columns whose name the query lacks. With plain=true and
        /// grouped=false only ungrouped columns pass.
        /// </summary>
        IEnumerable<MXreport.TemplateElements.Element> GetElementsForQuery(int queryIndex, bool plain, bool grouped)
        {

            MXreport.TemplateElements.Query q = ReportType.Queries[queryIndex];
            foreach (ReportColumn c in AllColumns)
            {
                if ((grouped && c.Grouped) ||
                    (plain && !c.Grouped))
                {
                    if (q.Elements.FindByName(c.Element.Name) != null)
                        yield return q.Elements.FindByName(c.Element.Name);
                }
            }
        }

        /// <summary>
        /// Extracts columns that use the Query at <paramref name="queryIndex"/>
        /// </summary>
        /// <param name="queryIndex"></param>
        /// <returns></returns>
        public IEnumerable<ReportColumn> ColumnsByQuery(int queryIndex)
        {
            // Matching is by element name, like GetElementsForQuery; Where is deferred, so the
            // query at queryIndex is looked up again for each column when the result is
            // enumerated.
            return AllColumns.Where(c => ReportType.Queries[queryIndex].Elements.FindByName(c.Element.Name) != null);
        }

        public IEnumerable<MXreport.TemplateElements.Element> GetPlainElementsForQuery(int queryIndex)
        {
            return GetElementsForQuery(queryIndex, true, false);
        }

        public IEnumerable<MXreport.TemplateElements.Element> GetGroupedElementsForQuery(int queryIndex)
        {
            return GetElementsForQuery(queryIndex, false, true);
        }

        public ReportColumnCollection PlainColumns { get; private set; }

        public ReportColumnCollection GroupedColumns { get; private set; }

        /// <summary>
        /// Builds a new collection on every read, grouped columns before plain ones, so adding to
        /// or removing from the result does not change the template.
        /// </summary>
        public ReportColumnCollection AllColumns
        {
            get
            {
                ReportColumnCollection a = new ReportColumnCollection();
                a.AddRange(GroupedColumns);
                a.AddRange(PlainColumns);
                return a;
            }
        }

        public string CurrentPath { get; set; }

        /// <summary>
        /// Name of the loaded report
        /// </summary>
        [XmlIgnore]
        public string Name
        {
            // Derived from the file path, for example a path ending in "Sales.xml" gives "Sales";
            // it is null until CurrentPath is set.
            get => Path.GetFileNameWithoutExtension(CurrentPath);
        }

        /// <summary>
        /// Checks Conditions, it determines if the report can be generated or not
        /// </summary>
        /// <returns></returns>
        public bool HasErrors()
        {
            // Just the negation of CheckConditions, so it walks the whole condition tree on each
            // call.
            return !CheckConditions();
        }

        /// <summary>
        /// Gets all the elements used by PlainColumns, 
        /// </summary>
        /// <returns></returns>
        public List<MXreport.TemplateElements.Element> ElementsInUse()
        {
            // Only plain columns are collected; grouped columns are left out, and two columns
            // sharing an element give that element twice.
            List<MXreport.TemplateElements.Element> elements = new List<MXreport.TemplateElements.Element>();

            foreach (ReportColumn c in this.PlainColumns)
            {
                elements.Add(c.Element);
            }
            return elements;
        }

        /// <summary>
        /// Compares Query objects by reference, so a query must be the same instance the column's
        /// element points to.
        /// </summary>
        bool QueryInUse(MXreport.TemplateElements.Query q)
        {
            // Is this query used by any element?
            foreach (ReportColumn c in AllColumns)
            {
                if (c.Element.Query == q)
                    return true;
            }


            return false;
        }

        /// <summary>
        /// Returns SQL query 
        /// </summary>
        /// <returns></returns>
        public string[] BuildSqlQueries()
        {
            // One SQL string per query, in the same order as ReportType.Queries, so queries[i]
            // matches queryIndex i in ColumnsByQuery.
            string[] queries = new string[ReportType.Queries.Count];
            for (int i = 0; i < ReportType.Queries.Count; i++)
            {
                var builder = CreateSqlQueryBuilder(ReportType.Queries[i]);
                queries[i] = builder.BuildSqlQuery();
            }
            return queries;
        }


        /// <summary>
        /// Clears values of all conditions enabled for a Parameter
        /// </summary>
        public void ClearParameterValues()
        {
            // Only the values are removed; each clause keeps its operator.
            foreach (var c in GetParameterConditions())
            {
                c.Values.Clear();
            }
        }

        /// <summary>
        /// Returns only conditions enabled for a parameter
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ConditionClause> GetParameterConditions()
        {
            foreach (var c in GetParameterConditions(Conditions))
                yield return c;
        }

        /// <summary>
        /// Depth first: the parameter clauses of a group's child groups are yielded before the
        /// group's own clauses.
        /// </summary>
        IEnumerable<ConditionClause> GetParameterConditions(ConditionClauseGroupCollection group)
        {
            foreach (var cg in group)
            {
                foreach (var c in GetParameterConditions(cg.Children))
                    yield return c;

                foreach (var c in cg.Clauses)
                {
                    if (c.UseAsParameter)
                        yield return c;
                }
            }
        }

        /// <summary>
        /// Checks all conditions:
        /// 1. Each parameter condition (UseAsParameter=true) must have at lease 1 value, othewise the report is missconfigured.
        /// This is needed in not-interactive mode when we cannot ask for missing parameters
        /// 2. All values must be convertable to proper type (number, data, time, etc). Otherwise the report is misconfigured.
        /// </summary>
        public bool CheckConditions()
        {
            return CheckConditions(Conditions);
        }

        /// <summary>
        /// Recurses into child groups first and returns false at the first clause whose values
        /// report errors, without checking the rest. The log line is written each time a group
        /// collection passes, so nested groups produce several "Conditions checked." entries.
        /// </summary>
        bool CheckConditions(ConditionClauseGroupCollection group)
        {
            foreach (ConditionClauseGroup c in group)
            {
                if (!CheckConditions(c.Children))
                    return false;

                foreach (ConditionClause cl in c.Clauses)
                {
                    // Whether a value list is valid is decided entirely by Values.HasErrors; this
                    // loop only stops at the first failure.
                    if (cl.Values.HasErrors())
                    {
                        return false;
                    }
                }
            }
            Logger.Info("Conditions checked.");
            return true;
        }

        public void ApplyConditions(CommandLineParser cmdParser)
        {
            // Conditions arrive as XML text such as a report element holding condition children;
            // an empty argument becomes an empty report element, so no clause is overridden.
            string strConditions = cmdParser.GetValue(CommandLineHelper.ParamNames.Conditions);
            string strGlobalDate = cmdParser.GetValue(CommandLineHelper.ParamNames.GlobalDateFilter);
            Logger.Info("strConditions = " + strConditions);
            Logger.Info("strGlobalDate = " + strGlobalDate);
            // The global date name is turned into a RelativeDate; only a value other than Unknown
            // is applied below.
            RelativeDate globalRelDate = EnumUtils.FromName<RelativeDate>(strGlobalDate);
            var xConditions = string.IsNullOrEmpty(strConditions) ? new XElement("report") : XElement.Parse(strConditions);
            List<ReportCondition> conditions = new List<ReportCondition>();
            foreach (XElement xc in xConditions.Elements("condition"))
            {
                conditions.Add(ReportCondition.FromXElement(xc));
            }

            foreach (var dst in GetParameterConditions())
            {
                // The global date is applied first, so a condition given for the same element name
                // in the XML overrides it in the step below.
                if (dst.Element.IsGlobalDateSpan && globalRelDate != RelativeDate.Unknown)
                {
                    dst.Operator = dst.Element.Type.Operators.FindByName("relativeDate");
                    dst.Values.Clear();
                    dst.Values.Add(globalRelDate.ToString());
                }

                // Takes the first matching condition and removes it once used, so two parameter
                // clauses on the same element receive the first and second matching conditions in
                // turn.
                var src = conditions.FirstOrDefault(c => c.ElementName == dst.ElementName);
                if (src != null)
                {

                    // The operator is looked up by name in the element type's operator list, and
                    // the clause's old values are replaced rather than merged.
                    dst.Operator = dst.Element.Type.Operators.FindByName(src.OperatorName);
                    dst.Values.Clear();
                    foreach (string s in src.Values)
                    {
                        dst.Values.Add(s);
                    }
                    conditions.Remove(src);
                }
            }
        }

        /// <summary>
        /// Static registry shared by all templates, mapping each report type to the subclass that
        /// FromXElement instantiates.
        /// </summary>
        static Dictionary<ReportTypeEnum, Type> reportTemplateTypes = new Dictionary<ReportTypeEnum, Type>();

        public static void RegisterReportType(ReportTypeEnum rt, Type templateClass)
        {
            // A wrong class only logs a warning; a second registration for the same type is
            // ignored, so the first one stays in force.
            if (!templateClass.IsSubclassOf(typeof(ReportTemplate)))
            {
                Logger.Warning("TemplateClass must be a subclass of ReportTemplate");
                return;
            }

            if (reportTemplateTypes.TryGetValue(rt, out _))
            {
                Logger.Warning("Report type " + rt + "  is already registered");
                return;
            }
            
            reportTemplateTypes.Add(rt, templateClass);
        }

        /// <summary>
        /// If we don't have any special report template for a report type - return base ReportTemplate 
        /// </summary>
        /// <param name="rt"></param>
        /// <returns></returns>
        static Type GetReportTemplateType(ReportTypeEnum rt)
        {
            if (reportTemplateTypes.TryGetValue(rt, out Type type))
            {
                return type;
            }
            return typeof(ReportTemplate);
        }

        /// <summary>
        /// Creates report template based on XML
        /// </summary>
        /// <param name="xTemplate"></param>
        static ReportTemplate FromXElement(XElement xTemplate, MXreport.TemplateElements.Schema schema)
        {
            // The class is created through its parameterless constructor, and Schema must be set
            // before LoadFromXElement because the report type is resolved through it.
            var reportType = GetReportTemplateType(xTemplate.SafeAttributeEnum<ReportTypeEnum>("ReportType"));
            ReportTemplate t = (ReportTemplate)Activator.CreateInstance(reportType);
            t.Schema = schema;
            t.LoadFromXElement(xTemplate);
            return t;
        }


        protected virtual void LoadFromXElement(XElement xTemplate)
        {
            // The enum value from the ReportType attribute is matched by its name against the
            // schema's report types.
            this.ReportType = Schema.ReportTypes.FindByName(xTemplate.SafeAttributeEnum<ReportTypeEnum>("ReportType").ToString());
            this.IsBaseTemplate = xTemplate.SafeAttributeBool("IsBaseTemplate");

            this.ReportViews = xTemplate.SafeAttributeEnum<ReportView>("ReportViews");

            this.PageOrientation = xTemplate.SafeAttributeEnum<PageOrientation>("PageOrientation");

            this.UseDefaultPageSettings = xTemplate.SafeAttributeBool("UseDefaultPageSettings");

            // Page numbers and print date default to shown and the report name to hidden when the
            // attribute is absent.
            this.ShowPageNumbers = xTemplate.SafeAttributeBool("ShowPageNumbers", true);
            this.ShowPrintDate = xTemplate.SafeAttributeBool("ShowPrintDate", true);
            this.ShowReportName = xTemplate.SafeAttributeBool("ShowReportName", false);

            // Headers on each page and empty lines default to on only for CDR reports, which is
            // why ReportType must already be resolved here.
            this.ShowTableHeadersOnEachPage = xTemplate.SafeAttributeBool("ShowTableHeadersOnEachPage", ReportType.Enum == ReportTypeEnum.CDR);
            this.ShowEmptyLines = xTemplate.SafeAttributeBool("ShowEmptyLines", ReportType.Enum == ReportTypeEnum.CDR);

            this.Title = xTemplate.SafeAttribute("Title");
            // Columns are in place before Chart and Conditions are built, each with a reference to
            // this template.
            LoadColumns(xTemplate);
            Chart = ChartElement.FromXElement(xTemplate.Element("Chart"), this);

            this.Conditions = ConditionClauseGroupCollection.FromXElement(xTemplate.Element("Conditions"), this, null);

            this.PaperSize = PaperSizeXmlUtils.FromXElement(xTemplate.Element("PaperSize"));
            this.Margins = MarginsXmlUtils.FromXElement(xTemplate.Element("Margins"));
        }

        /// <summary>
        /// An override that does not call this base method leaves DateTimeRestrictions unset for
        /// the run.
        /// </summary>
        public virtual void BeforeReportGeneration()
        {
            // set the time restriciton
            RefreshDateTimeRestrictions();
        }

        /// <summary>
        /// A missing Columns element yields two empty collections, so AllColumns and the column
        /// queries never see null.
        /// </summary>
        void LoadColumns(XElement xTemplate)
        {
            var c = xTemplate.Element("Columns");
            if (c == null)
            {
                GroupedColumns = new ReportColumnCollection();
                PlainColumns = new ReportColumnCollection();
                return;
            }
            // Columns are split by their Grouped attribute; the order within each set follows the
            // document.
            IEnumerable<XElement> plainColumnsXML = c.Elements("Column").Where(x => !x.SafeAttributeBool("Grouped"));
            IEnumerable<XElement> groupedColumnsXML = c.Elements("Column").Where(x => x.SafeAttributeBool("Grouped"));

            GroupedColumns = ReportColumnCollection.FromXElements(groupedColumnsXML, this);
            PlainColumns = ReportColumnCollection.FromXElements(plainColumnsXML, this);
        }

        /// <summary>
        /// CurrentPath is assigned only after loading, so Name is null while LoadFromXElement runs.
        /// </summary>
        public static ReportTemplate CreateFromFile(string fileName, MXreport.TemplateElements.Schema schema)
        {
            Logger.Info("File: " + fileName);
            var doc = XDocument.Load(fileName);
            var template = FromXElement(doc.Root, schema);
            template.CurrentPath = fileName;
            return template;
        }

        /// <summary>
        /// Saves the template to the given path
        /// </summary>
        public void SaveAs(string path, bool changeCurrentPath)
        {
            // With changeCurrentPath false a copy is written elsewhere while Save keeps targeting
            // the old file.
            if (changeCurrentPath)
                CurrentPath = path;
            XDocument x = new XDocument();
            x.Add(ToXElement());
            x.Save(path);
        }

        public void Save()
        {
            // Debug.Assert only fires in debug builds; otherwise an unset path goes straight to
            // SaveAs.
            Debug.Assert(!string.IsNullOrEmpty(CurrentPath), "Report Template path is not assigned");
            SaveAs(CurrentPath, false);
        }

        protected virtual XElement ToXElement()
        {
            // The paperSize and margins fields are written rather than the properties, so default
            // page settings are not saved over stored values. GeneratedTime, GenerateBy,
            // CurrentPath and DateTimeRestrictions are not written, and columns are written
            // grouped first, then split again on load.
            return new XElement("Template",
                new XAttribute("IsBaseTemplate", IsBaseTemplate),
                new XAttribute("ReportViews", ReportViews),
                new XAttribute("PageOrientation", PageOrientation),
                new XAttribute("ShowPageNumbers", ShowPageNumbers),
                new XAttribute("ShowPrintDate", ShowPrintDate),
                new XAttribute("ShowReportName", ShowReportName),
                new XAttribute("ShowTableHeadersOnEachPage", ShowTableHeadersOnEachPage),
                new XAttribute("ShowEmptyLines", ShowEmptyLines),
                new XAttribute("UseDefaultPageSettings", UseDefaultPageSettings),
                new XAttribute("Title", Title),
                new XAttribute("ReportType", ReportType.Enum),
                AllColumns.ToXElement(),
                Chart.ToXElement(),
                Conditions.ToXElement(),
                PaperSizeXmlUtils.ToXElement(paperSize),
                MarginsXmlUtils.ToXElement(margins));
        }

        public ReportTemplate Clone()
        {
            // The copy goes through XML, so it shares no columns or conditions with this template,
            // and it has no CurrentPath until saved with SaveAs and changeCurrentPath set.
            ReportTemplate t = FromXElement(this.ToXElement(), Schema); // make a copy
            t.IsBaseTemplate = false;
            return t;
        }

        /// <summary>
        /// Returns null unless a subclass supplies its own properties control.
        /// </summary>
        public virtual ReportTemplateProperties CreatePropertiesControl()
        {
            return null;
        }

        // It is generally preferable to use the get static methods on the PrintSettings Class to get the PageSettings. Because you do not define the PrinterSettings, these methods return the default settings for the default printers.
        public static void CheckPrintersAndSettings()
        {
            // Each step has its own try block, so a failure listing printers still lets the
            // default page settings be logged.
            try
            {
                Logger.Info("Installed Printers:");
                // Pre-incremented in the log call, so printers are numbered from 1.
                int i = 0;
                foreach (string printerName in PrinterSettings.InstalledPrinters)
                {
                    Logger.Info($"{++i}: {printerName}");    
                }
                
                PrinterSettings printerSettings = new PrinterSettings();
                Logger.Info("Printer: " + printerSettings.PrinterName + (printerSettings.IsDefaultPrinter ? " (Default)" : ""));
            }
            catch (Exception e)
            {
                Logger.Error("Can't read the list of installed printers! Error:" + e.Message);
            }
            try
            {
                Logger.Info("DefaultPageSettings: " + ReportTemplate.DefaultPageSettings.ToString());
            }
            catch (Exception e)
            {
                Logger.Error("Can't read the default page settings! Error:" + e.Message);
            }
        }




        /// <summary>
        /// Stores the queries Start date/end date and Start time/end time
        /// </summary>
        public struct GlobalDateTimeRestrictions
        {
            /// <summary>
            /// The restriction on the query From
            /// </summary>
            public DateTime StartDate;
            /// <summary>
            /// The restriction on the query To. If the End Date is later than the current time, the current time is used.
            /// </summary>
            public DateTime EndDate;
            /// <summary>
            /// The restriction on the query From
            /// </summary>
            public DateTime StartTime;
            /// <summary>
            /// The restriction on the query To
            /// </summary>
            public DateTime EndTime;

            public GlobalDateTimeRestrictions(DateTime startDate, DateTime endDate, DateTime startTime, DateTime endTime)
            {
                StartDate = startDate;

                // Only the end date is clamped to the current moment; the start date and both
                // times are stored as given.
                if (endDate > DateTime.Now)
                {
                    EndDate = DateTime.Now;
                }
                else
                {
                    EndDate = endDate;
                }

                StartTime = startTime;
                EndTime = endTime;
            }
        }
    }
}
