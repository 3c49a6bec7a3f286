/*
 * Reads and writes a chart definition as XML and checks whether it can be drawn. FromXElement
 * resolves the X column among the template's grouped columns, the Y column among its plain
 * columns, and the aggregate from Y's checked footer functions. ToXElement writes these parts back
 * by name. Verified needs the template reference set by FromXElement or SetObjectRefs, and it
 * updates the template's chart as it checks.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Reflection;

using Cyronex.Utils;

namespace MXreport.TemplateElements
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ChartElement
    {
        [XmlAttribute]
        public ChartType Type;

        public static ChartElement FromXElement(XElement xChart, ReportTemplate rt)
        {
            ChartElement ce = new ChartElement();

            // A null element gives a chart with no template, so Verified returns false for it.
            if (xChart == null)
                return ce;

            ce.Type = xChart.SafeAttributeEnum<ChartType>("Type");

            ce.reportTemplate = rt;

            // X comes from grouped columns and Y from plain columns, each matched by alias or name.
            ce.ColumnX = rt.GroupedColumns.FindColumnByAlias(xChart.SafeAttribute("ColumnX"))
                ?? rt.GroupedColumns.FirstOrDefault(c => c.Name == xChart.SafeAttribute("ColumnX"));
            ce.ColumnY = rt.PlainColumns.FindColumnByAlias(xChart.SafeAttribute("ColumnY"))
                ?? rt.PlainColumns.FirstOrDefault(c => c.Name == xChart.SafeAttribute("ColumnY"));

            // The aggregate is matched by its Formatted text; it stays null when Y is unresolved
            // or no checked footer function matches.
            if (ce.ColumnY != null)
                ce.AggregateY = ce.ColumnY.Footer.Checked().Find(a => a.Formatted == xChart.SafeAttribute("Function"));

            return ce;
        }

        internal XElement ToXElement()
        {
            // Unset parts are written as empty strings, and names rather than aliases are written,
            // which FromXElement's name fallback reads back.
            return new XElement("Chart",
                new XAttribute("Type", Type),
                new XAttribute("ColumnX", ColumnX != null ? ColumnX.Name : string.Empty),
                new XAttribute("ColumnY", ColumnY != null ? ColumnY.Name : string.Empty),
                new XAttribute("Function", AggregateY != null ? AggregateY.Formatted : string.Empty));
        }
 
        public bool Verified()
        {
            // Charting needs more than one grouped column.
            if (reportTemplate == null)
                return false;

            if (reportTemplate.GroupedColumns.Count <= 1)
                return false;
            // Verified also writes back: ColumnX on the template's chart is set to the first
            // grouped column.
            reportTemplate.Chart.ColumnX = reportTemplate.GroupedColumns.First() as ReportColumn;

            // IndexOf makes sure ColumnX is still one of the template's grouped columns.
            return  reportTemplate != null &&
                    ColumnX != null   &&
                    ColumnY != null   &&
                    AggregateY != null &&
                    reportTemplate.Chart.Type != ChartType.None &&
                    reportTemplate.GroupedColumns.IndexOf(ColumnX) != -1;
        }

        private ReportTemplate reportTemplate;
        public ReportColumn ColumnX { get; set; }
        public ReportColumn ColumnY { get; set; }

        [XmlIgnore]
        public AggregateFunction AggregateY { get; set; }

        /// <summary>
        /// XmlSerializer does not fill this private field, so a deserialized chart needs this call
        /// before Verified can pass.
        /// </summary>
        public void SetObjectRefs(ReportTemplate rt) { reportTemplate = rt; }
    }
}
