using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace MXreport.TemplateElements
{
    /// <summary>
    /// One report type of the schema (item &lt;ReportType&gt; of Schema.ReportTypes), loaded
    /// through XmlSerializer: &lt;ReportType Name="CDR" Enum="CDR" BaseTemplateName="cdr.zrt"&gt;
    /// with child lists &lt;Queries&gt;&lt;Query/&gt; and &lt;ElementCategories&gt;&lt;ElementCategory/&gt;.
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ReportTemplateType
    {
        [XmlAttribute]
        public string Name;
        [XmlAttribute]
        public ReportTypeEnum Enum;
        /// <summary>File of the base template, relative to the internal data folder.</summary>
        [XmlAttribute]
        public string BaseTemplateName;
        [XmlArray, XmlArrayItem("Query")]
        public QueryList Queries = new QueryList();
        [XmlArray, XmlArrayItem("ElementCategory")]
        public ElementCategoryCollection ElementCategories = new ElementCategoryCollection();

        [XmlIgnore]
        public ReportTemplate BaseTemplate;

        public Element FindElementByName(string name)
        {
            return Queries.Select(q => q.Elements.FindByName(name)).FirstOrDefault(e => e != null);
        }

        public Element FindElementByAlias(string alias)
        {
            return Queries.SelectMany(q => q.Elements).FirstOrDefault(e => e.Alias == alias);
        }

        /// <summary>The session element that aggregates into the given call element, or null.</summary>
        public Element GetSessionElement(Element callElement)
        {
            return Queries.SelectMany(q => q.Elements).FirstOrDefault(e => e != callElement && e.CallElement == callElement);
        }

        /// <summary>Elements with every flag of the given visibility.</summary>
        public Element[] GetElements(ElementVisibility visibility)
        {
            return Queries.SelectMany(q => q.Elements).Where(e => (e.Visibility & visibility) == visibility).ToArray();
        }

        /// <summary>Whether the licence lets the user see this type of report.</summary>
        public bool IsVisible()
        {
            var cm = GD.Instance.ConnectionManager;
            return Enum == ReportTypeEnum.CDR ? cm.CDRReportAllowed : Enum == ReportTypeEnum.ICC && cm.ICCReportAllowed;
        }
    }
}
