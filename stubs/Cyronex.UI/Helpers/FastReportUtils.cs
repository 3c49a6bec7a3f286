// Stands in for the maker's UI library (Cyronex.UI.Helpers.FastReportUtils): FastReport helpers.
using System.Linq;
using FastReport;

namespace Cyronex.UI.Helpers
{
    public static class FastReportUtils
    {
        /// <summary>The report's style with that name (from its .frx), or null.</summary>
        public static Style StyleByName(Report report, string name)
        {
            return report.Styles.FirstOrDefault(s => s.Name == name);
        }
    }
}
