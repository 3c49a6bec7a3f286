/*
 * Loads a report template file in two passes. XmlSerializer fills the typed members, and a
 * separate XmlDocument pass keeps the raw Report node, minus its data-connection nodes, in a
 * private field. Create chooses each table's SQL for a given database version before that node is
 * read. MergeDataSetQueries can then splice a parent query into the chosen SQL. SaveToFile writes
 * the typed members back, then reloads the file to put the kept Report node before Params.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using MXreport.Types.CustomReportParameter;

namespace MXreport.Types.CustomReportXmlElements
{
    [XmlRoot("ReportDefinition")]
    public class ReportDefinition
    {
        public const string XmlFileHeader = @"<?xml version=""1.0"" encoding=""utf-8""?>" + "\n";
        public const string FastReportNodePath = @"/ReportDefinition/Report";
        public const string ReportDefinitionNodePath = @"/ReportDefinition";
        public const string ReportParametersNodePath = @"/ReportDefinition/Params";
        public const string ReportMySqlDataConnectionNodePath = @"Dictionary/MySqlDataConnection"; // NB: no root "/" because path starts in inner node
        public const string ReportXmlDataConnectionNodePath = @"Dictionary/XmlDataConnection"; // NB: no root "/" because path starts in inner node

        /// <summary>
        /// A private field is never written by XmlSerializer, which is why SaveToFile must insert
        /// this node into the document by hand.
        /// </summary>
        [XmlIgnore]
        private XmlNode fastReportNode = null;

        [XmlIgnore]
        public string CurrentPath { get; private set; }

        [XmlAttribute("Version")]
        public int Version { get; set; }

        [XmlElement("CdrDbMinVersion")]
        public int CdrDbMinVersion { get; set; }

        [XmlElement("GeneratedTime")]
        public string GeneratedTime { get; set; }

        [XmlIgnore]
        public string FastReportNode
        {
            // Prefixes the XML declaration, so the text starts with the declaration line followed
            // by the Report element. It needs fastReportNode, which only Create sets.
            get { return XmlFileHeader + fastReportNode.OuterXml; }
        }

        [XmlIgnore]
        public Dictionary<string, string> BandToTableDictionary
        {
            get
            {
                // A new dictionary is built on each read; a band listed by more than one table
                // maps to the last such table.
                Dictionary<string, string> dict = new Dictionary<string, string>();
                if (DataSet != null)
                {
                    foreach (DatasetTable table in DataSet)
                    {
                        if (!string.IsNullOrEmpty(table.Bands))
                        {
                            // For Bands " Header, Detail,," the loop maps "Header" and "Detail" to
                            // this table, and the empty pieces are skipped after trimming.
                            string[] bands = table.Bands.Split(',');
                            foreach (string band in bands)
                            {
                                string b = band.Trim();
                                if (!string.IsNullOrEmpty(b))
                                    dict[b] = table.Name;
                            }
                        }
                    }
                }

                return dict;
            }
        }

        [XmlArray("Params")]
        public List<ReportParameter> Params { get; set; }

        [XmlElement("ParentDataSet")]
        public ParentDataSet ParentDataSet { get; set; }

        [XmlArray("DataSet")]
        public List<DatasetTable> DataSet { get; set; }

        [XmlElement("DataProcessor")]
        public DataProcessor Processor { get; set; }

        #region ctor
        public ReportDefinition()
        {
            Version = 0;
            Params = null;
            DataSet = null;
            Processor = null;
        }
        #endregion ctor

        public void SaveToFile(String path, ParameterCollection parameters)
        {
            // Expects Params to be non-null. Only parameters marked Display whose trimmed name
            // exists in the collection get a new Value; all others keep what the file held.
            foreach (ReportParameter p in Params)
            {
                if (p.Display && parameters.Has(p.Name.Trim()))
                {
                    Parameter param = parameters.Parameters[p.Name.Trim()];
                    // The visitor turns the typed runtime parameter into the string written to the
                    // Value attribute.
                    ValueVisitor pv = new ValueVisitor();
                    param.Accept(pv);
                    p.Value = pv.Value;
                }
            }

            using (TextWriter writer = new StreamWriter(path))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ReportDefinition));
                serializer.Serialize(writer, this);
            }

            // The file is read back because the serializer could not write the Report node; that
            // node is added to the loaded document instead.
            XmlDocument doc = new XmlDocument();
            using (TextReader reader = new StreamReader(path))
                doc.Load(reader);

            XmlNode defNode = doc.SelectSingleNode(ReportDefinitionNodePath);
            XmlNode paramsNode = doc.SelectSingleNode(ReportParametersNodePath);
            // The kept node belongs to the document loaded in Create, so it must be imported
            // before it can be inserted here.
            XmlNode newFastReportNode = doc.ImportNode(fastReportNode, true);

            // Places Report ahead of Params under the root element, giving a file laid out like
            // the one Create reads.
            defNode.InsertBefore(newFastReportNode, paramsNode);
            using (TextWriter writer = new StreamWriter(path))
                doc.Save(writer);
        }

        public static ReportDefinition Create(String path, int cdrDbVersion)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ReportDefinition));
            ReportDefinition rd = null;

            using (TextReader reader = new StreamReader(path))
            {
                rd = ((ReportDefinition)serializer.Deserialize(reader));
                rd.CurrentPath = path;
            }

            // SQL is chosen before the Report node is read, so a template with no query for this
            // version fails without a second read of the file.
            rd.GetSqlQueriesByVersion(cdrDbVersion);
            rd.ReadReportNodeFromDocument(path);

            return rd;
        }

        private void GetSqlQueriesByVersion(int cdrDbVersion)
        {
            foreach (DatasetTable table in DataSet)
            {
                // Takes the highest CdrDbVersion not above the given version: with queries for 1,
                // 3 and 5 and version 4, the query for 3 wins. Expects DataSet and each SqlQueries
                // list to be present.
                SqlQuery query = table.SqlQueries.OrderBy(q => q.CdrDbVersion).LastOrDefault(q => q.CdrDbVersion <= cdrDbVersion);
                if (query != null)
                    table.Sql = query.Value;
                // With no match, Sql keeps its constructor null, and the exception names the
                // version.
                if (string.IsNullOrWhiteSpace(table.Sql))
                    throw new ReportBuilderException($"Report Template Error. Sql Query for CDR DB version [{cdrDbVersion}] not found!");
            }
        }

        //WARNING: loads whole file
        private void ReadReportNodeFromDocument(String path)
        {
            using (TextReader reader = new StreamReader(path))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(reader);
                // The kept node still references this document after the reader closes, which
                // SaveToFile relies on when importing it.
                fastReportNode = doc.SelectSingleNode(FastReportNodePath);

                // Connection definitions are stripped, so neither FastReportNode nor a saved file
                // carries them.
                XmlNode mysqlDataConnectionNode = fastReportNode.SelectSingleNode(ReportMySqlDataConnectionNodePath);
                if (mysqlDataConnectionNode != null)
                    mysqlDataConnectionNode.ParentNode.RemoveChild(mysqlDataConnectionNode);

                XmlNode xmlDataConnectionNode = fastReportNode.SelectSingleNode(ReportXmlDataConnectionNodePath);
                if (xmlDataConnectionNode != null)
                    xmlDataConnectionNode.ParentNode.RemoveChild(xmlDataConnectionNode);
            }
        }

        /// <summary>
        /// Every "#key#" marker in every table's SQL is replaced; for key "Parent", the text
        /// "#Parent#" becomes parentSqlQuery. Sql must already be set, so this runs after Create.
        /// </summary>
        public void MergeDataSetQueries(String key, String parentSqlQuery)
        {
            foreach (DatasetTable table in DataSet)
                table.Sql = table.Sql.Replace("#" + key + "#", parentSqlQuery);
        }

    }
}
