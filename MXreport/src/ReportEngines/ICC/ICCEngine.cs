/*
 * Plugs the ICC data processor, report view producer and data view producer types into the base
 * report engine. It refuses to run, after showing a warning box, when the connection manager does
 * not allow ICC reports.
 */
using System;
using System.Windows.Forms;

namespace MXreport.ReportEngines.ICC
{
    class ICCEngine : AbstractReportEngine
    {
        protected override void FillEngineTypes(ref Type dataProcessor, ref Type reportProducer, ref Type virtualDataProvider)
        {
            dataProcessor = typeof(ICCDataProcessor);
            reportProducer = typeof(ICCReportViewProducer);
            virtualDataProvider = typeof(ICCDataViewProducer);
        }

        public override bool VerifyLicense()
        {
            if (!GD.Instance.ConnectionManager.ICCReportAllowed)
            {
                MessageBox.Show("You do not have license to run this type of report.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            return true;
        }
    }
}
