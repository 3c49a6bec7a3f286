/*
 * Maps the ParentDataSet element, whose two attributes give a type and a template name.
 */
using System.Xml.Serialization;


namespace MXreport.Types.CustomReportXmlElements
{
    [XmlType("ParentDataSet")]
    public class ParentDataSet
    {
        [XmlAttribute("Type")]
        public string Type { get; set; }

        [XmlAttribute("TemplateName")]
        public string TemplateName { get; set; }

        #region ctor
        public ParentDataSet()
        {
            Type = null;
            TemplateName = null;
        }
        #endregion ctor
}
}
