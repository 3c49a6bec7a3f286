// Stands in for the maker's UI library (Cyronex.UI.Preview.OutputReportType).
using Cyronex.Utils;

namespace Cyronex.UI.Preview
{
    /// <summary>Output formats of a report run; the abbreviation is the file extension of each format's file.</summary>
    public enum OutputReportType
    {
        Unknown = 0,
        [Abbreviation("pdf")] Pdf,
        [Abbreviation("xml")] ExcelXml,
        [Abbreviation("xlsx")] Excel2007,
        [Abbreviation("html")] Html,
        [Abbreviation("csv")] CvsFormatted,
        [Abbreviation("data.csv")] CsvDataOnly
    }
}
