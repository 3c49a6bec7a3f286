/*
 * Maps a report template type to a new engine instance: CDR and ICC types get their own engines,
 * and any other type yields null.
 */
using System;
using System.Data;
using System.Diagnostics;
using MXreport.TemplateElements;
using DataTable = System.Data.DataTable;
namespace MXreport.ReportEngines
{
    static class ReportTypeUtils
    {
        /// <summary>
        /// creates report engine for assigned report type
        /// </summary>
        internal static IReportEngine CreateReportEngine(this ReportTemplateType rt)
        {
            switch (rt.Enum)
            {
                case ReportTypeEnum.CDR:
                    return new CDR.CDREngine();
                
                case ReportTypeEnum.ICC:
                    return new ICC.ICCEngine();

                default:
                    // Debug.Assert acts only in debug builds, so a release build returns null for
                    // an unknown type without any message.
                    Debug.Assert(false, "Unknown report type: " + rt.Name);
                    return null;
            }
        }
    }
}
