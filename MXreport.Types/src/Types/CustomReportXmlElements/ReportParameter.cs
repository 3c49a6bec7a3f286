/*
 * Maps one Param element of a template; every field is an attribute.
 */
using System.Xml.Serialization;

namespace MXreport.Types.CustomReportXmlElements
{
    [XmlType("Param")]
    public class ReportParameter
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Type")]
        public string Type { get; set; }

        [XmlAttribute("Caption")]
        public string Caption { get; set; }

        /// <summary>
        /// Written back by SaveToFile with the string produced from the matching runtime parameter.
        /// </summary>
        [XmlAttribute("Value")]
        public string Value { get; set; }

        /// <summary>
        /// A missing attribute leaves false. Only parameters with true get their Value refreshed by
        /// ReportDefinition.SaveToFile.
        /// </summary>
        [XmlAttribute("Display")]
        public bool Display { get; set; }

        [XmlAttribute("AuxiliaryList")]
        public string AuxiliaryList { get; set; }

        #region ctor
        public ReportParameter()
        {
            Name = null;
            Type = null;
            Caption = null;
            Value = null;
            Display = false;
            AuxiliaryList = null;
        }
        #endregion ctor
    }
}
