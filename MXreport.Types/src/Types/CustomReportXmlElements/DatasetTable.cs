/*
 * Maps one dataset table of a report template: its name, the report bands it feeds, and its
 * per-version SQL queries.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MXreport.Types.CustomReportXmlElements
{
    [XmlType("Table")]
    public class DatasetTable
    {
        [XmlElement("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Comma-separated band names; ReportDefinition.BandToTableDictionary splits them to map
        /// each band to this table.
        /// </summary>
        [XmlElement("Bands")]
        public string Bands { get; set; }

        /// <summary>
        /// Not read from the file; ReportDefinition fills it with the query chosen for the database
        /// version.
        /// </summary>
        [XmlIgnore]
        public string Sql { get; set; }

        [XmlArray("SqlQueries")]
        public List<SqlQuery> SqlQueries { get; set; }

        public DatasetTable()
        {
            Name = null;
            Bands = null;
            Sql = null;
            SqlQueries = null;
        }
    }
}
