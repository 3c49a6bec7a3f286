using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Cyronex.UI.Preview;
using Cyronex.Utils;
using Cyronex.Utils.Logger;
using FastReport;
using FastReport.Export;
using FastReport.Export.Csv;
using FastReport.Export.Html;
using FastReport.Export.OoXML;
using FastReport.Export.Pdf;
using FastReport.Export.Xml;
using FastReport.Preview;
using MXreport.ReportEngines;
using MXreport.Scheduler;
using MXreport.Types;
using ParamNames = MXreport.CommandLineHelper.ParamNames;

namespace MXreport
{
    /// <summary>
    /// Command-line mode (--template given, after the login): runs a .zrt or .frx report without
    /// UI and writes one file per --format at "&lt;--output&gt;.&lt;format abbreviation&gt;", the
    /// files the scheduler service looks for.
    /// </summary>
    static class ReportAutoRunner
    {
        /// <summary>
        /// The engine is the one the template's report type creates.
        /// </summary>
        public static MXreportErrorCode RunUsingCommandLine()
        {
            return RunUsingCommandLine(template => template.ReportType.CreateReportEngine());
        }

        /// <summary>As above, with the engine of a .zrt report made by createEngine.</summary>
        internal static MXreportErrorCode RunUsingCommandLine(Func<ReportTemplate, IReportEngine> createEngine)
        {
            CommandLineParser cmd = CommandLineParser.Instance;
            string templatePath = cmd.GetValue(ParamNames.Template);
            string output = cmd.GetValue(ParamNames.Output);
            if (string.IsNullOrEmpty(templatePath))
                return MXreportErrorCode.TemplateNotSpecified;
            if (string.IsNullOrEmpty(output))
                return MXreportErrorCode.OutputPathNotSpecified;
            // Names are split on commas, unknown ones dropped and duplicates removed so each file
            // is written once; no --format gives one empty name, which is unknown.
            var formats = (cmd.GetValue(ParamNames.Format) ?? "").Split(',').Select(EnumUtils.FromName<OutputReportType>)
                .Where(f => f != OutputReportType.Unknown).Distinct().ToList();
            // Without a known format there is no output file to write.
            if (formats.Count == 0)
                return MXreportErrorCode.OutputPathNotSpecified;
            // Checked before building so no report is made when any output file exists; e.g.
            // output "daily" with Pdf checks "daily." plus the Pdf abbreviation.
            if (!cmd.ParamExists(ParamNames.Overwrite) && formats.Any(f => File.Exists(OutputFile(output, f))))
                return MXreportErrorCode.FileAlreadyExists;

            string name = Path.GetFileNameWithoutExtension(templatePath);
            var sManager = GD.Instance.ConnectionManager.sManager;
            sManager.MXreport2MX_log_mxreport("MxReport Scheduller started building the report - " + name, "", 0);
            Stopwatch sw = Stopwatch.StartNew();
            // report stays null unless the result is Success, so exports run only then.
            MXreportErrorCode result = BuildReport(templatePath, cmd, createEngine, out Report report);
            if (result == MXreportErrorCode.Success)
            {
                try
                {
                    // A failing export stops the remaining formats; files already written stay.
                    foreach (OutputReportType format in formats)
                        CreateExport(format).Export(report, OutputFile(output, format));
                }
                catch (Exception e)
                {
                    Logger.Error("Report export failed: " + e.Message);
                    result = MXreportErrorCode.FailedToGenerateReport;
                }
            }
            Logger.Info("Report " + name + ": " + result);
            // Elapsed time is mm:ss:ff, where minutes wrap at the hour: 1 h 2 min 3.45 s gives
            // "02:03:45". The result goes as its integer code.
            sManager.MXreport2MX_log_mxreport("MxReport Scheduller finished building the report - " + name, sw.Elapsed.ToString(@"mm\:ss\:ff"), (int)result);
            return result;
        }

        static MXreportErrorCode BuildReport(string templatePath, CommandLineParser cmd, Func<ReportTemplate, IReportEngine> createEngine, out Report report)
        {
            report = null;
            string conditions = cmd.GetValue(ParamNames.Conditions);
            // The extension test ignores case.
            if (templatePath.EndsWith(GlobalConstants.CustomReportTemplateExt, StringComparison.OrdinalIgnoreCase))
            {
                // The report's own parameters, replaced by those the conditions carry.
                var factory = GD.Instance.ConnectionManager.GetCustomReportFactory();
                var parameters = factory.ExtractParameters(templatePath);
                if (!string.IsNullOrEmpty(conditions))
                    parameters.Merge(ReportConfig.FromXElement(XElement.Parse(conditions), GD.Instance.AppSettings.TimeZoneWin, GD.Instance.Schema.AuxiliaryLists).CustomReportParameters);
                report = factory.CreateReport(templatePath, parameters);
                // Prepare returning false is reported as a failed generation.
                return report.Prepare() ? MXreportErrorCode.Success : MXreportErrorCode.FailedToGenerateReport;
            }

            ReportTemplate template = ReportTemplate.CreateFromFile(templatePath, GD.Instance.Schema);
            // ApplyConditions applies --globaldatefilter and the conditions, each of which may come alone.
            if (!string.IsNullOrEmpty(conditions) || cmd.ParamExists(ParamNames.GlobalDateFilter))
                template.ApplyConditions(cmd);
            // Errors are checked even when no conditions were applied.
            if (template.HasErrors())
                return MXreportErrorCode.ReportConditionsInconsistent;
            // A preview control is needed because the finished report is taken from it.
            var builder = new ReportBuilder(template, createEngine(template)) { PreviewControl = new PreviewControl() };
            if (!builder.RetrieveDataFromDB())
                return MXreportErrorCode.FailedToRetrieveDataFromDb;
            if (!builder.BuildReportPreview())
                return MXreportErrorCode.FailedToGenerateReport;
            report = builder.PreviewControl.Report;
            return MXreportErrorCode.Success;
        }

        static string OutputFile(string output, OutputReportType format) => output + "." + format.GetAbbreviation();

        static ExportBase CreateExport(OutputReportType format)
        {
            switch (format)
            {
                case OutputReportType.Pdf: return new PDFExport();
                case OutputReportType.ExcelXml: return new XMLExport();
                case OutputReportType.Excel2007: return new Excel2007Export();
                case OutputReportType.Html: return new HTMLExport();
                // Every format not listed above is exported as CSV; only CsvDataOnly sets
                // DataOnly.
                default: return new CSVExport { DataOnly = format == OutputReportType.CsvDataOnly };
            }
        }
    }
}
