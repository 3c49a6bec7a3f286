/*
 * Report engine for CDR reports: it names its data processor, report view producer and data view
 * producer types for the base engine, and refuses to run when the connection manager does not
 * allow CDR reports.
 */
using System;
using MXreport.TemplateElements;
using System.ServiceProcess;
using System.Windows.Forms;
using Cyronex.ReportBuilder;

namespace MXreport.ReportEngines.CDR
{
    internal class CDREngine : AbstractReportEngine
    {
        protected override void FillEngineTypes(ref Type dataProcessor, ref Type reportProducer, ref Type virtualDataProvider)
        {
            dataProcessor = typeof(CDRDataProcessor);
            reportProducer = typeof(CDRReportViewProducer);
            virtualDataProvider = typeof(CDRDataViewProducer);
        }

        protected override IReportViewProducer CreateReportProducer()
        {
            return (CDRReportViewProducer)(base.CreateReportProducer());
        }

        /// <summary>
        /// Shows a warning box and returns false when CDR reports are not allowed; otherwise
        /// returns true.
        /// </summary>
        public override bool VerifyLicense()
        {
            if (!GD.Instance.ConnectionManager.CDRReportAllowed)
            {
                MessageBox.Show("You do not have license to run this type of report.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }
    }
}
