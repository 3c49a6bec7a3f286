using System.Linq;
using Cyronex.UI.Tree;
using MySql.Data.MySqlClient;
using MXreport.ReportEngines;

namespace MXreport
{
    /// <summary>
    /// Drives the report engine of a template: the engine is created and initialised with the
    /// template, so the data view can show the columns before any data is retrieved.
    /// </summary>
    class ReportBuilder
    {
        readonly IReportEngine engine;

        public ReportBuilder(ReportTemplate template) : this(template, template.ReportType.CreateReportEngine())
        {
        }

        /// <summary>Drives the given engine of the template's report type.</summary>
        internal ReportBuilder(ReportTemplate template, IReportEngine engine)
        {
            this.engine = engine;
            engine.Init(template, new FastReport.Report());
        }

        /// <summary>The control BuildReportPreview shows the prepared report in.</summary>
        public FastReport.Preview.PreviewControl PreviewControl { get; set; }

        /// <summary>
        /// Runs the template's queries, one adapter each on one opened connection, and lets the
        /// engine's data processor build its tables. A cancel raises CanceledException.
        /// </summary>
        public bool RetrieveDataFromDB()
        {
            engine.Template.BeforeReportGeneration();
            string[] queries = engine.Template.BuildSqlQueries();
            var cm = GD.Instance.ConnectionManager;
            using (MySqlConnection connection = cm.CreateOpenedConnection())
            {
                var adapters = queries.Select(sql => new MySqlDataAdapter(new MySqlCommand(sql, connection) { CommandTimeout = cm.CommandTimeout })).ToArray();
                return engine.DataProcessor.ProcessData(adapters);
            }
        }

        /// <summary>Asks the data processor to stop; it polls the flag while the query runs.</summary>
        public void Cancel()
        {
            engine.Cancelled = true;
        }

        public bool FillTreeView(TreeViewAdv treeView)
        {
            return engine.VirtualDataProvider.FillTreeView(treeView);
        }

        public TreeColumn InsertColumn(int index, ReportColumn column, TreeViewAdv treeView)
        {
            return engine.VirtualDataProvider.InsertColumn(index, column, treeView);
        }

        public bool RefreshColumnsData(ReportColumn[] columns)
        {
            return engine.DataProcessor.RefreshColumns(columns);
        }

        /// <summary>Lays out the report over the retrieved data, prepares it and shows it in PreviewControl.</summary>
        public bool BuildReportPreview()
        {
            if (!engine.ReportProducer.CreateReportTemplate())
                return false;
            engine.Report.Preview = PreviewControl;
            engine.Report.Prepare();
            engine.Report.ShowPrepared();
            return true;
        }
    }
}
