/*
 * Lets a ReportParameter list be serialized as a document of its own, with root ParamsFakeNode and
 * a Params child holding Param elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MXreport.Types.CustomReportXmlElements
{
    [XmlRoot("ParamsFakeNode")]
    public class ParamsFakeNode
    {
        [XmlArray("Params")]
        public List<ReportParameter> Params { get; set; }

        public ParamsFakeNode ()
        {
            Params = null;
        }
    }
}
