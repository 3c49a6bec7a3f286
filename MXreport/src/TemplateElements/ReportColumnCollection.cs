/*
 * An ordered list of report columns that numbers each column as it is added, finds columns by
 * element or by call summary alias, and builds comma-joined field lists. It also reads and writes
 * the 'Columns' XML element, with one 'Column' child per entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Reflection;

namespace MXreport.TemplateElements
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ReportColumnCollection : List<ReportColumn>
    {
        public ReportColumn FindColumnByElement(Element e)
        {
            if (e == null)
                return null;
            foreach (var c in this)
            {
                // A column also matches when its element links to e as its call or session
                // element; the first match in list order is returned.
                if (c.Element == e || c.Element.CallElement == e || c.Element.SessionElement == e)
                    return c;
            }

            return null;
        }

        public ReportColumn FindColumnByAlias(string alias)
        {
            foreach (var c in this)
            {
                // The true argument makes the alias comparison ignore case.
                if (String.Compare(c.CallSummaryColumnAlias, alias, true) == 0)
                    return c;
            }

            return null;
        }

        public Dictionary<string, string> GetAggregateSubstitutionColumns()
        {
            Dictionary<string, string> subsColumns = new Dictionary<string, string>();

            foreach (var c in this)
            {
                if (c.Element.CallElement != null)
                {
                    // Maps each element name to its linked call element's alias; Dictionary.Add
                    // throws if two such columns share an element name.
                    subsColumns.Add(c.Element.Name, c.Element.CallElement.Alias);
                }
            }

            return subsColumns;
        }

        int maxId;

        public new void Add(ReportColumn column)
        {
            // Ids start at 1 and keep rising, and are not reused after a removal. Add hides
            // List.Add rather than overriding it, so columns added through a List<ReportColumn>
            // reference, AddRange or Insert get no id.
            ++maxId;
            column.ColumnId = maxId;
            base.Add(column);
        }

        public string GetFields(string prefix)
        {
            // With prefix 't.' and aliases A and B this gives 't.A,t.B'; an empty collection gives
            // an empty string.
            var query = this.Select(x => prefix + x.ColumnAlias);

            return string.Join(",", query.ToArray());
        }

        public string GetFields()
        {
            return GetFields(string.Empty);
        }

        public static ReportColumnCollection FromXElements(IEnumerable<XElement> xColumns, ReportTemplate rt)
        {
            ReportColumnCollection result = new ReportColumnCollection();

            foreach (var c in xColumns)
            {
                ReportColumn rc = ReportColumn.FromXElement(c, rt);
                // Columns that ReportColumn.FromXElement returns as null are skipped, and the kept
                // ones are numbered from 1 by Add.
                if (rc != null)
                    result.Add(rc);
            }

            return result;
        }

        public static ReportColumnCollection FromXElement(XElement xColumns, ReportTemplate rt)
        {
            return FromXElements(xColumns.Elements("Column"), rt);
        }

        public XElement ToXElement()
        {
            XElement xColumns = new XElement("Columns");

            foreach (var c in this)
            {
                xColumns.Add(c.ToXElement());
            }

            return xColumns;
        }

        public override string ToString()
        {
            var query = this.Select(x => string.Format("{0} ({1})", x.Element.DisplayName, x.Element.Name));

            return string.Join("\r\n", query.ToArray());
        }
    }
}
