/*
 * Maps a DataProcessor element whose single Type child names a processor.
 */
using System.Xml.Serialization;

namespace MXreport.Types.CustomReportXmlElements
{
    [XmlType("DataProcessor")]
    public class DataProcessor
    {
        [XmlElement("Type")]
        public string Type { get; set; }

        public DataProcessor()
        {
            Type = null;
        }
    }
}
