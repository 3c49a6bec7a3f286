using System.Linq;
using FastReport;
using FastReport.Table;
using FastReport.Utils;
using System;

namespace Cyronex.FRUtils
{
    /// <summary>
    /// Helper methods to for manipulating FR objects
    /// </summary>
    public static class FRUtils
    {
        /// <summary>
        /// Recursively finds an object in a report by path
        /// Useful for navigating a table structure
        ///
        /// Path is a '/' delimited string of object names within the report
        /// For example: "Header/Title/Text123"
        /// </summary>
        /// <param name="root"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static Base FindObjectRecursively(this Base root, string path)
        {
            Base obj = null;

            // Split never returns an empty array, so the Length > 0 check always passes; an empty
            // path yields one empty segment that is passed to FindObject as a name.
            string[] subPaths = path.Split('/');
            if (subPaths.Length > 0)
            {
                // Only the first segment is resolved against root; the rest of the path is
                // searched under the object found here.
                obj = root.FindObject(subPaths[0]);
                if (obj != null && subPaths.Length > 1)
                {
                    // Rejoins the remaining segments, e.g. "Header/Title/Text123" recurses on
                    // "Title/Text123" under Header, stopping with null as soon as any segment is
                    // not found.
                    obj = FindObjectRecursively(obj, String.Join("/", subPaths, 1, subPaths.Length - 1));
                }
            }

            return obj;
        }

        public static int FindRow(this TableRowCollection collection, string name)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                // Comparison is ordinal and case-sensitive; with duplicate names the first
                // matching row wins.
                if (collection[i].Name.Equals(name))
                {
                    return i;
                }
            }
            // Callers must treat -1 as "no row with this name".
            return -1;
        }
        
        /// <summary>
        ///  Creates a new title band with reportpage wrapper
        /// </summary>
        /// <param name="report">Report to create the wrapper report page on</param>
        /// <param name="parent">Parent object - usually a report tree node</param>
        public static ReportTitleBand NewReportTitleBand(Report report, IParent parent)
        {
            // Create top-level title band
            ReportTitleBand masterBand = new ReportTitleBand();
            parent.AddChild(masterBand);
            
            // Create wrapper report page
            ReportPage wrapperReportPage = new ReportPage();
            report.AddChild(wrapperReportPage);
            
            // Create title band on wrapper page
            ReportTitleBand wrapperBand = new ReportTitleBand();
            wrapperReportPage.AddChild(wrapperBand);
            
            // Create subreport on top-level title band and control it with the report page
            SubreportObject subreport = new SubreportObject();
            masterBand.AddChild(subreport);
            // The subreport renders this wrapper page in place of the master band's content, so
            // anything meant to appear goes onto the wrapper band.
            subreport.ReportPage = wrapperReportPage;
            
            // The wrapper band gets a 1 cm height; the master title band keeps its default height.
            wrapperBand.Height = 1 * Units.Centimeters;

            return masterBand;
        }

        /// <summary>
        ///  Creates a new data band and underlying reportpage wrapper
        /// </summary>
        /// <param name="report">Report to create the wrapper report page on</param>
        /// <param name="parent">Parent object - usually a report tree node</param>
        /// <param name="name">Name of the new data band</param>
        /// <returns></returns>
        public static DataBand NewDataBand(this Report report, IParent parent, string name="")
        {
            // Create top-level data band
            DataBand masterBand = new DataBand { Name = name };
            // Both the master and wrapper data bands are set to 1 cm here, unlike the title band
            // helper.
            masterBand.Height = 1 * Units.Centimeters;
            parent.AddChild(masterBand);
            
            // Create wrapper report page
            ReportPage wrapperReportPage = new ReportPage();
            report.AddChild(wrapperReportPage);
            
            // Create data band on wrapper page
            DataBand wrapperBand = new DataBand();
            wrapperReportPage.AddChild(wrapperBand);
            
            // Create subreport on top-level data band and control it with the report page
            SubreportObject subreport = new SubreportObject { Name = "subreport" };
            masterBand.AddChild(subreport);
            subreport.ReportPage = wrapperReportPage;
            
            wrapperBand.Height = 1 * Units.Centimeters;

            return masterBand;
        }
    }
}
