using System.Collections.Generic;

namespace MXreport.ReportDataView
{
    /// <summary>
    /// Describes a reference (row from) a page
    /// </summary>
    public class ExternalReferences : List<long>
    {
        /// <summary>
        /// Starts empty; entries are long values added through the List API.
        /// </summary>
        public ExternalReferences()
        {
        }
    }
}
