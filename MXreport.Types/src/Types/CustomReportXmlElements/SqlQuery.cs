/*
 * Maps one Query element: the element text is the SQL and the attribute tells from which database
 * version it applies.
 */
using System.Xml.Serialization;

namespace MXreport.Types.CustomReportXmlElements
{
    [XmlType("Query")]
    public class SqlQuery
    {
        /// <summary>
        /// A missing attribute leaves 0, so such a query qualifies for any non-negative database
        /// version.
        /// </summary>
        [XmlAttribute("CdrDbVersion")]
        public int CdrDbVersion { get; set; }

        [XmlText]
        public string Value;

        #region ctor
        public SqlQuery()
        {
            Value = string.Empty;
            CdrDbVersion = 0;
        }
        #endregion ctor
    }
}
