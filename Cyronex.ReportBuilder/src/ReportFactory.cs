using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Text;

using MXreport.Types;
using MXreport.Types.CustomReportParameter;
using MXreport.Types.CustomReportXmlElements;
using MXreport.UI.TemplateElements;

using FastReport;

using Cyronex.ReportBuilder.DataProcessor;
using Cyronex.Utils;
using Cyronex.Utils.Logger;

namespace Cyronex.ReportBuilder
{
    public class ReportFactory : IReportFactory
    {
        /// <summary>
        /// Optional hook. While it is null, the parent ICC dataset step in
        /// CreateReportFromDefinition is skipped.
        /// </summary>
        public GetParentDatasetHandler getParentDatasetHandler = null;
        /// <summary>
        /// Optional hook. While it is null, the parent ICC_QUERY merge in
        /// CreateReportFromDefinition is skipped.
        /// </summary>
        public GetParentSqlQueryHandler getParentSqlQueryHandler = null;

        public void RegisterGetParentDatasetHandler(GetParentDatasetHandler handler)
        {
            getParentDatasetHandler = handler;
        }

        public void RegisterGetParentSqlQueryHandler(GetParentSqlQueryHandler handler)
        {
            getParentSqlQueryHandler = handler;
        }

        // CDR database version used to configure when-needed and only-in-this-version queries
        private int cdrDbVersion;
        /// <summary>
        /// Read once in the constructor. It stays 0 when there is no provider or the version query
        /// fails.
        /// </summary>
        public int CdrDbVersion => cdrDbVersion;

        // MX version
        public const string DefaultMXVersion = "Unknown";

        private string mxVersion = DefaultMXVersion;
        /// <summary>
        /// A null assignment falls back to DefaultMXVersion, so the getter never returns null.
        /// </summary>
        public string MXVersion
        {
            get
            {
                return mxVersion;
            }
            set
            {
                if (value == null)
                {
                    mxVersion = DefaultMXVersion;
                    return;
                }
                mxVersion = value;
            }
        }

        // CDR version
        public const string DefaultCDRVersion = "Unknown";

        private string cdrVersion = DefaultCDRVersion;
        /// <summary>
        /// A null assignment falls back to DefaultCDRVersion, so the getter never returns null.
        /// </summary>
        public string CDRVersion
        {
            get
            {
                return cdrVersion;
            }
            set
            {
                if (value == null)
                {
                    cdrVersion = DefaultCDRVersion;
                    return;
                }
                cdrVersion = value;
            }
        }

        public TimeZoneInfo TimeZone => mxTimeZoneWin;

        private IReportDataProvider dataProvider;
        private string mxTimeZone;
        /// <summary>
        /// Windows zone resolved once from the MySQL zone name. It drives the generation timestamp
        /// and the parameter factory, while the TimeZone parameter gets the raw name.
        /// </summary>
        private TimeZoneInfo mxTimeZoneWin;
        AuxiliaryLists auxiliaryLists = null;

        public ReportFactory(IReportDataProvider dataProvider, string mySqlTimeZone, AuxiliaryLists auxiliaryLists)
        {
            this.dataProvider = dataProvider;
            mxTimeZone = mySqlTimeZone;
            mxTimeZoneWin = Cyronex.Utils.TimeZoneManager.GetWindowsTimeZone(mySqlTimeZone);
            this.auxiliaryLists = auxiliaryLists;

            // Runs last so the version query can use the provider set above; every
            // ReportDefinition.Create below receives this value.
            SetCdrDbVersion();
        }

        /// <summary>
        /// This gets called from the designer so that Cyronex.ReportViewer can load templates without designer parameters
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public Report CreateReport(string path)
        {
            ReportDefinition rd = ReportDefinition.Create(path, cdrDbVersion);
            ParameterCollection col = CreateParametersFromDefinition(rd);
            return CreateReportFromDefinition(rd, col);
        }

        /// <summary>
        /// This gets called by the viewer where parameters have been loaded from somewhere
        /// </summary>
        /// <param name="path"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public Report CreateReport(string path, ParameterCollection parameters)
        {
            ReportDefinition rd = ReportDefinition.Create(path, cdrDbVersion);
            return CreateReportFromDefinition(rd, parameters);
        }

        public ParameterCollection ExtractParameters(string path)
        {
            ReportDefinition rd = ReportDefinition.Create(path, cdrDbVersion);
            return CreateParametersFromDefinition(rd);
        }

        /// <summary>
        /// Always returns true; failures surface only as exceptions from Create or SaveToFile.
        /// </summary>
        public bool SaveParametersToReport(string path, ParameterCollection parameters)
        {
            ReportDefinition rd = ReportDefinition.Create(path, cdrDbVersion);
            rd.SaveToFile(path, parameters);
            return true;
        }

        public static class PredefinedParameters
        {
            public const string GenerationTimeStamp = "GenerationTimeStamp";
            public const string MXVersion = "MXVersion";
            public const string CdrVersion = "CdrVersion";
            public const string TimeZone = "TimeZone";
        }

        /// <summary>
        /// Create initial default parameters;
        /// </summary>
        /// <param name="rDefinition"></param>
        /// <returns></returns>
        private ParameterCollection CreateParametersFromDefinition(ReportDefinition rDefinition)
        {
            // The timestamp is taken once per call, so every parameter in the collection sees the
            // same generation time.
            SetParameterVisitor generationTimeStampVisitor = new SetParameterVisitor(DateTimeUtils.ToDbDateTime(DateTimeUtils.Now(mxTimeZoneWin)), PredefinedParameters.GenerationTimeStamp);
            SetParameterVisitor mxVersionVisitor = new SetParameterVisitor(mxVersion, PredefinedParameters.MXVersion);
            SetParameterVisitor cdrVersionVisitor = new SetParameterVisitor(cdrVersion, PredefinedParameters.CdrVersion);
            SetParameterVisitor timeZoneVisitor = new SetParameterVisitor(mxTimeZone, PredefinedParameters.TimeZone);
            IParameterFactory factory = new ParameterFactory(mxTimeZoneWin, auxiliaryLists);

            ParameterCollection parameters = new ParameterCollection();

            // Create all parameters as described in the Report template
            if (rDefinition.Params != null)
            {
                // A definition without parameters yields an empty collection, never null.
                foreach (ReportParameter rParameter in rDefinition.Params)
                {
                    // Each parameter is passed through all four setters whatever its kind; the
                    // visitors decide what, if anything, to set.
                    Parameter result = factory.Create(rParameter);

                    // Init with predefined parameters
                    result.Accept(generationTimeStampVisitor);
                    result.Accept(mxVersionVisitor);
                    result.Accept(cdrVersionVisitor);
                    result.Accept(timeZoneVisitor);

                    parameters.Add(result);
                }
            }

            return parameters;
        }
        
        /// <summary>
        /// Performs all steps in report initialization. First the data is retrieved, the processed using 
        /// DataProcessor objects, then new report object is created and report is populated with data.
        /// Report can be rendered after that
        /// </summary>
        /// <param name="rDefinition"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private Report CreateReportFromDefinition(ReportDefinition rDefinition, ParameterCollection parameters)
        {
            Report report = null;
            DataSet data = null;

            // Some (most) templates require certain db version. 
            // If version number is defined in template but current db version is lesser
            // then throw exception to handle
            if (rDefinition.CdrDbMinVersion > cdrDbVersion)
            {
                throw new ReportBuilderException("Report required at least " + rDefinition.CdrDbMinVersion + " version of cdr database!");
            }

            string parentDatasetTemplatePath = string.Empty;
            if(rDefinition.ParentDataSet != null)
            {
                // The parent template name is resolved against the directory of the current
                // template, not the working directory.
                parentDatasetTemplatePath = Path.Combine(Path.GetDirectoryName(rDefinition.CurrentPath), rDefinition.ParentDataSet.TemplateName);
            }

            // Query data
            SqlDataFactory df = new SqlDataFactory(dataProvider);

            // Must run before CreateDataSet below: the parent query is merged into the ICC_CALLS
            // table definition, and only the merged SQL is executed.
            if (getParentSqlQueryHandler != null && rDefinition.ParentDataSet != null && rDefinition.ParentDataSet.Type == "ICC_QUERY")
            {
                string newQuery = getParentSqlQueryHandler(parameters, parentDatasetTemplatePath);
                rDefinition.MergeDataSetQueries("ICC_CALLS", newQuery);
            }

            data = df.CreateDataSet(rDefinition.DataSet, parameters);

            // Process queried data
            if (rDefinition.Processor != null)
            {
                // A processor that returns false aborts the build before any report object is
                // created.
                IDataProcessor dp = new DataProcessorFactory().CreateByType(rDefinition.Processor.Type, parameters);

                if (!dp.Process(data))
                    throw new ReportBuilderException("Error processing dataset!");
            }

            // Initialize report template and register data in report object
            report = new Report();

            // The template is held as a string and loaded through a UTF-8 stream.
            using (Stream stream = new MemoryStream(UTF8Encoding.UTF8.GetBytes(rDefinition.FastReportNode))) 
            {
                report.Load(stream);
            }

            parameters.ApplyToReport(report);
            report.RegisterData(data);

            // Parent ICC data is registered after this report's own dataset; a null result from
            // the handler is ignored.
            if (getParentDatasetHandler != null && rDefinition.ParentDataSet != null && rDefinition.ParentDataSet.Type == "ICC")
            {
                DataSet datasetFromSummaryTemplate = getParentDatasetHandler(parameters, parentDatasetTemplatePath);

                if(datasetFromSummaryTemplate != null)
                {
                    Logger.Info("Register dataset from parent ICC template");
                    // Register data from summary report calls
                    report.RegisterData(datasetFromSummaryTemplate);
                }
            }

            // Enable datasource. In FastReport datasource queried but not added may cause an exception later,
            // so it must be enabled
            foreach (DatasetTable tDef in rDefinition.DataSet)
            {
                report.GetDataSource(tDef.Name).Enabled = true;
            }

            // Map reportings to data sources
            RegisterDataInDataBands(report, rDefinition.BandToTableDictionary);

            // Rendering happens at some outer level, outside of this method
            return report;
        }

        /// <summary>
        /// Only bands whose name appears in the map get a data source; all other bands keep what
        /// the template assigned.
        /// </summary>
        private void RegisterDataInDataBands(Report report, Dictionary<string, string> bandToTableDict)
        {
            foreach (object obj in report.AllObjects)
            {
                if (obj is DataBand band)
                {
                    if (bandToTableDict.ContainsKey(band.Name))
                    {
                        band.DataSource = report.GetDataSource(bandToTableDict[band.Name]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a DataSet that can be used as a data input for the given report.
        /// Required to create FastReports DataSet components on config time outside of the this.CreateReport();
        /// </summary>
        /// <param name="path"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public DataSet CreateReportDataSet(string path, ParameterCollection parameters)
        {
            // Unlike CreateReport, this skips the minimum version check, the parent query merge
            // and the data processor, so the data comes back exactly as queried.
            ReportDefinition rd = ReportDefinition.Create(path, cdrDbVersion);
            SqlDataFactory df = new SqlDataFactory(dataProvider);
            return df.CreateDataSet(rd.DataSet, parameters);
        }

        private void SetCdrDbVersion()
        {
            if (dataProvider != null)
            {
                try
                {
                    DataTable dt = dataProvider.ExecuteQuery("SELECT VERSION from version");
                    // The first column of the first row must be an int. An empty table, another
                    // type or a failed query all leave the version at 0, so any template with a
                    // positive minimum version is refused.
                    cdrDbVersion = (int)dt.Rows[0][0];
                }
                catch { cdrDbVersion = 0; }
            }
        }
    }
}
