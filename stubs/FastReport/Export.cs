// Stand-in for the FastReport report engine: exports that write a prepared report's text cells
// plainly (HTML tables, CSV, a text PDF, SpreadsheetML and a minimal .xlsx).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace FastReport.Export
{
    public abstract class ExportBase
    {
        /// <summary>Writes the prepared pages of the report (Report.Prepare first) to the file.</summary>
        public void Export(Report report, string fileName)
        {
            using (Stream stream = File.Create(fileName))
                Export(report, stream);
        }

        public abstract void Export(Report report, Stream stream);

        internal static IEnumerable<PreparedRow> AllRows(Report report) => report.PreparedPages.SelectMany(p => p.Rows);

        internal static bool IsNumber(string s, out double d) => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
    }
}

namespace FastReport.Export.Html
{
    /// <summary>One HTML table per prepared page.</summary>
    public class HTMLExport : ExportBase
    {
        public override void Export(Report report, Stream stream)
        {
            // Each prepared page becomes a bordered table of plain text cells with no positions,
            // fonts or styles, whereas FastReport's HTML export reproduces the page layout and
            // formatting of its objects.
            var html = new XElement("html",
                new XElement("head", new XElement("meta", new XAttribute("charset", "utf-8")), new XElement("title", report.FileName ?? "")),
                new XElement("body", report.PreparedPages.Select(p => new XElement("table", new XAttribute("border", 1),
                    p.Rows.Select(r => new XElement("tr", r.Cells.Select(Cell)))))));
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true))
                writer.Write("<!DOCTYPE html>\n" + html);
        }

        static XElement Cell(string text) =>
            new XElement("td", text.Split('\n').SelectMany((line, i) => i == 0 ? new object[] { line } : new object[] { new XElement("br"), line }));
    }
}

namespace FastReport.Export.Csv
{
    /// <summary>One line per printed row; with DataOnly, only the rows printed by data bands.</summary>
    public class CSVExport : ExportBase
    {
        public string Separator { get; set; } = ",";
        public bool DataOnly { get; set; }

        public override void Export(Report report, Stream stream)
        {
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true))
                foreach (PreparedRow row in AllRows(report).Where(r => r.IsData || !DataOnly))
                    writer.WriteLine(string.Join(Separator, row.Cells.Select(c =>
                        c.Contains(Separator) || c.Contains("\"") || c.Contains("\n") ? "\"" + c.Replace("\"", "\"\"") + "\"" : c)));
        }
    }
}

namespace FastReport.Export.Pdf
{
    /// <summary>A PDF of A4 pages, each prepared row a line of text (cells separated by " | ").</summary>
    public class PDFExport : ExportBase
    {
        public override void Export(Report report, Stream stream)
        {
            // Text is written as Latin-1 with the standard Helvetica font, so characters outside
            // Latin-1 come out as '?'; FastReport's PDF export embeds the report's TrueType fonts
            // instead.
            Encoding latin1 = Encoding.GetEncoding(28591);
            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
            var kids = new List<string>();
            foreach (PreparedPage page in report.PreparedPages)
            {
                string text = string.Concat(page.Rows.Select(r => "(" + string.Join(" | ", r.Cells).Replace("\n", " ")
                    .Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj T*\n"));
                string content = "BT /F1 8 Tf 10 TL 30 810 Td\n" + text + "ET";
                kids.Add(objects.Count + 1 + " 0 R");
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count + 2} 0 R >>");
                objects.Add($"<< /Length {latin1.GetByteCount(content)} >>\nstream\n{content}\nendstream");
            }
            objects[1] = $"<< /Type /Pages /Kids [{string.Join(" ", kids)}] /Count {kids.Count} >>";
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(latin1.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = latin1.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append(o.ToString("D10") + " 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            byte[] bytes = latin1.GetBytes(pdf.ToString());
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}

namespace FastReport.Export.Xml
{
    /// <summary>An Excel 2003 XML (SpreadsheetML) workbook, one worksheet per prepared page.</summary>
    public class XMLExport : ExportBase
    {
        public override void Export(Report report, Stream stream)
        {
            XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
            var workbook = new XElement(ss + "Workbook", new XAttribute(XNamespace.Xmlns + "ss", ss),
                report.PreparedPages.Select((p, i) => new XElement(ss + "Worksheet", new XAttribute(ss + "Name", "Page " + (i + 1)),
                    new XElement(ss + "Table", p.Rows.Select(r => new XElement(ss + "Row", r.Cells.Select(c => new XElement(ss + "Cell",
                        new XElement(ss + "Data", new XAttribute(ss + "Type", IsNumber(c, out _) ? "Number" : "String"), c)))))))));
            new XDocument(new XProcessingInstruction("mso-application", "progid=\"Excel.Sheet\""), workbook).Save(stream);
        }
    }
}

namespace FastReport.Export.OoXML
{
    /// <summary>A minimal Excel 2007 (.xlsx) workbook: one sheet with all prepared rows.</summary>
    public class Excel2007Export : ExportBase
    {
        public override void Export(Report report, Stream stream)
        {
            XNamespace main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            XNamespace rel = "http://schemas.openxmlformats.org/package/2006/relationships";
            XNamespace r = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            XNamespace types = "http://schemas.openxmlformats.org/package/2006/content-types";
            string officeType = "application/vnd.openxmlformats-officedocument.spreadsheetml.";
            var parts = new Dictionary<string, XElement>
            {
                ["[Content_Types].xml"] = new XElement(types + "Types",
                    new XElement(types + "Default", new XAttribute("Extension", "rels"), new XAttribute("ContentType", "application/vnd.openxmlformats-package.relationships+xml")),
                    new XElement(types + "Default", new XAttribute("Extension", "xml"), new XAttribute("ContentType", "application/xml")),
                    new XElement(types + "Override", new XAttribute("PartName", "/xl/workbook.xml"), new XAttribute("ContentType", officeType + "sheet.main+xml")),
                    new XElement(types + "Override", new XAttribute("PartName", "/xl/worksheets/sheet1.xml"), new XAttribute("ContentType", officeType + "worksheet+xml"))),
                ["_rels/.rels"] = new XElement(rel + "Relationships", new XElement(rel + "Relationship", new XAttribute("Id", "rId1"),
                    new XAttribute("Type", r.NamespaceName + "/officeDocument"), new XAttribute("Target", "xl/workbook.xml"))),
                ["xl/workbook.xml"] = new XElement(main + "workbook", new XAttribute(XNamespace.Xmlns + "r", r),
                    new XElement(main + "sheets", new XElement(main + "sheet", new XAttribute("name", "Report"), new XAttribute("sheetId", 1), new XAttribute(r + "id", "rId1")))),
                ["xl/_rels/workbook.xml.rels"] = new XElement(rel + "Relationships", new XElement(rel + "Relationship", new XAttribute("Id", "rId1"),
                    new XAttribute("Type", r.NamespaceName + "/worksheet"), new XAttribute("Target", "worksheets/sheet1.xml"))),
                ["xl/worksheets/sheet1.xml"] = new XElement(main + "worksheet", new XElement(main + "sheetData",
                    AllRows(report).Select(row => new XElement(main + "row", row.Cells.Select(c => IsNumber(c, out double d)
                        ? new XElement(main + "c", new XElement(main + "v", d.ToString(CultureInfo.InvariantCulture)))
                        : new XElement(main + "c", new XAttribute("t", "inlineStr"), new XElement(main + "is", new XElement(main + "t", c)))))))),
            };
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                foreach (var part in parts)
                    using (Stream entry = zip.CreateEntry(part.Key).Open())
                        new XDocument(part.Value).Save(entry);
        }
    }
}
