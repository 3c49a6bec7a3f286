/*
 * Loads a report schema (element types, report types and auxiliary lists) from a versioned XML
 * file, caches it per connection and finishes its object graph for runtime use. GetOrCreate picks
 * the newest schema file not newer than the database version, deserializes it and attaches the
 * connection. It then loads each report type's base template and, for CDR reports, adds CAD
 * elements read from the database. DeserializationCompleted runs in a fixed order: it generates
 * operators, merges twin elements, creates expanded elements, binds session data and applies
 * localized names. The cache and the last loaded file name are static, so all connections share
 * them.
 */
using FastReport.Utils;
using MXreport.TemplateElements;
using MXreport.Types;
using MXreport.UI.TemplateElements;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Cyronex.UI;
using Cyronex.FRUtils;
using Cyronex.Utils;
using Cyronex.Utils.Logger;

using Match = System.Text.RegularExpressions.Match;
using Regex = System.Text.RegularExpressions.Regex;
using DbType = System.Data.DbType;
using DataRow = System.Data.DataRow;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;
using StringBuilder = System.Text.StringBuilder;
using Encoding = System.Text.Encoding;
using TextReader = System.IO.TextReader;
using TextWriter = System.IO.TextWriter;
using StringReader = System.IO.StringReader;
using StringWriter = System.IO.StringWriter;
using MemoryStream = System.IO.MemoryStream;
using Stream = System.IO.Stream;
using BinaryWriter = System.IO.BinaryWriter;
using BinaryReader = System.IO.BinaryReader;
using Directory = System.IO.Directory;
using Path = System.IO.Path;
using File = System.IO.File;
using FileMode = System.IO.FileMode;
using FileAccess = System.IO.FileAccess;
using FileStream = System.IO.FileStream;
using FileInfo = System.IO.FileInfo;
using MySql.Data.MySqlClient;
using MXreport.DisplayFormats;

namespace MXreport.TemplateElements
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class Schema
    {
        [XmlArray, XmlArrayItem("ElementType")]
        public ElementTypeCollection ElementTypes = new ElementTypeCollection();

        [XmlArray, XmlArrayItem("ReportType")]
        public ReportTemplateTypeCollection ReportTypes = new ReportTemplateTypeCollection();

        [XmlArray, XmlArrayItem("AuxiliaryList")]
        public AuxiliaryLists AuxiliaryLists = new AuxiliaryLists();

        [XmlIgnore]
        public MXConnection MxConnection { get; private set; }

        /// <summary>
        /// Keyed by connection id; an entry is never removed here, so later calls for the same
        /// connection return the same instance.
        /// </summary>
        private static Dictionary<string, Schema> schemaCache = new Dictionary<string, Schema>();
        /// <summary>
        /// Holds the path of the schema file most recently loaded by GetOrCreate, whichever
        /// connection it was loaded for.
        /// </summary>
        private static string dbSchemaFileName;
        public static string DbSchemaFileName
        {
            get
            {
                return dbSchemaFileName;
            }
        }

        /// <summary>
        /// A dbVersion of zero or less means the version is read from the connection. A cached
        /// schema is returned whatever version was asked for.
        /// </summary>
        public static Schema GetOrCreate(MXConnection mxConn, int dbVersion = 0)
        {
            Logger.Log();
            if (dbVersion <= 0)
                dbVersion = GD.Instance.ConnectionManager.GetDbVersion(mxConn);
            Schema result;
            if (schemaCache.TryGetValue(mxConn.ConnectionId, out result))
                return result;

            // If no versioned file qualifies, the plain db-schema.xml in the same folder is used.
            string dir = GlobalConstants.InternalDataPath;
            string[] fileNames = Directory.GetFiles(dir, "db-schema-*.xml");
            string dbSchemaFileName = dir + "db-schema.xml";
            int foundDbVersion = 0;
            foreach (string fn in fileNames)
            {
                // The version is the run of digits right after the prefix, which is 10 characters
                // long. For example, with files db-schema-10.xml, db-schema-12.xml and
                // db-schema-20.xml and dbVersion 15, the highest match that is not above 15 wins,
                // so 12 is picked.
                int pos = fn.IndexOf("db-schema-");
                System.Text.StringBuilder sb = new StringBuilder();
                for (int i = pos + 10; i < fn.Length && char.IsDigit(fn, i); ++i)
                    sb.Append(fn[i]);

                string curDbVersion = sb.ToString();

                if (curDbVersion.Length > 0)
                {
                    int curDbVersionInt = int.Parse(curDbVersion);
                    if (curDbVersionInt > foundDbVersion && curDbVersionInt <= dbVersion)
                    {
                        foundDbVersion = curDbVersionInt;
                        dbSchemaFileName = fn;
                    }
                }
            }
            // Assigns the static field, not the local of the same name declared above.
            Schema.dbSchemaFileName = dbSchemaFileName;
            SerializationUtils.DeserializeObject(out result, dbSchemaFileName);
            // The connection must be set before AddCADElements runs, because that method returns
            // early without one.
            result.MxConnection = mxConn;
            foreach (ReportTemplateType rt in result.ReportTypes)
            {
                rt.BaseTemplate = ReportTemplate.CreateFromFile(dir + rt.BaseTemplateName, result);
                if (rt.Enum == ReportTypeEnum.CDR)
                    result.AddCADElements(rt, rt.Queries.First());
            }
            schemaCache.Add(mxConn.ConnectionId, result);
            return result;
        }

        /// <summary>
        /// Rebuilds the connection string with only database, user, server and port, dropping the
        /// password and every other option.
        /// </summary>
        private static string GetShortConnectionString(string connectionString)
        {
            MySqlConnectionStringBuilder x = new MySqlConnectionStringBuilder(connectionString);
            MySqlConnectionStringBuilder y = new MySqlConnectionStringBuilder();
            y.Database = x.Database;
            y.UserID = x.UserID;
            y.Server = x.Server;
            y.Port = x.Port;
            return y.ConnectionString;
        }

        public void ClearAuxiliaryLists()
        {
            foreach (AuxiliaryList AList in AuxiliaryLists)
                AList.Reset();
        }

        /// <summary>
        /// The copy is named parent name plus "_" plus postfix and is registered as the parent's
        /// child. The Mgmt visibility flag is cleared, and ExpandElements is set to false so the
        /// copy is never expanded again.
        /// </summary>
        Element CreateExpandedElement(Element e, string postfix, string displayName)
        {
            Element result = e.MemberwiseClone();
            result.Name = e.Name + "_" + postfix;
            result.Parent = e;
            if (e.Children == null)
                e.Children = new List<Element>();
            e.Children.Add(result);
            result.Visibility &= ~ElementVisibility.Mgmt;
            result.ExpandElements = false;
            result.DisplayName = displayName;
            return result;
        }

        /// <summary>
        /// Looks for the first element with the same name, compared case-insensitively with the
        /// current culture, in any other query of the report type that has a type name. If one is
        /// found, e's XML fields are merged into that twin.
        /// </summary>
        public void ProcessTwinElement(Element e, Query q, ReportTemplateType rt)
        {
            Element twin = null;
            foreach (Query q2 in rt.Queries)
            {
                if (q2 != q)
                {
                    foreach (Element e2 in q2.Elements)
                    {
                        if (string.Equals(e.Name, e2.Name, StringComparison.CurrentCultureIgnoreCase) && e2.TypeName != null)
                        {
                            twin = e2;
                            break;
                        }
                    }
                    if (twin != null)
                        break;
                }
            }

            if (twin != null)
            {
                twin.MergeXMLFields(e);
                // we don't want to accidentally include the same element in two different subqueries
                // so we disable the element so it's no longer added to any subqueries
                e.Visibility = ElementVisibility.None;
            }
        }

        /// <summary>
        /// Runs the finishing passes in order: operators from dictionaries, then twin merging, then
        /// expanded elements, then session and schema links, then localized names.
        /// </summary>
        public void DeserializationCompleted()
        {
            Logger.Log();
            foreach (ElementType et in ElementTypes)
            {
                if (et.GenOperatorsFromDictionary)
                {
                    foreach (ElementTypeDictionaryItem edi in et.Dictionary)
                    {
                        // Example: a dictionary item named "In Progress" with value 3 gives an
                        // operator whose display name is "In Progress", whose SQL is "#field# = 3"
                        // and which needs no value editor.
                        ElementTypeOperator eto = new ElementTypeOperator();
                        eto.Name = edi.Name.ConvertNonAlphaNumeric();
                        eto.DisplayName = edi.Name;
                        eto.Sql = "#field# = " + edi.Value;
                        eto.Editor = ValueEditors.ValueEditorType.None;
                        et.Operators.Add(eto);
                    }
                }
            }

            foreach (ReportTemplateType rt in ReportTypes)
            {
                // first connect twin elements (which have the same names)
                foreach (Query q in rt.Queries)
                {
                    foreach (Element e in q.Elements)
                    {
                        // Only untyped elements are treated as twin candidates, and the twin they
                        // merge into must have a type.
                        if (e.TypeName == null)
                            ProcessTwinElement(e, q, rt);
                    }
                }

                // then create virtual elements
                foreach (Query q in rt.Queries)
                    CreateVirtualElements(rt, q);

                // finally call properties for finalizing object structure (prepares data required for runtime)
                foreach (Query q in rt.Queries)
                    foreach (Element e in q.Elements)
                    {
                        // Expanded elements were already appended to q.Elements by the previous
                        // pass, so they also receive session element and schema here.
                        e.SessionElement = rt.GetSessionElement(e);
                        e.Schema = this;
                    }
            }

            LoadLocalizedResources();
        }

        private void LoadLocalizedResources()
        {
            // Only the en-US resource file is read. Each report node is matched to a report type
            // by its type attribute, and each item node to an element by its id.
            string fileName = GlobalConstants.InternalDataPath + "resources-en-US.xml";
            XDocument xdoc = XDocument.Load(fileName);
            var reports = xdoc.Root.Elements("report");

            foreach (ReportTemplateType rt in ReportTypes)
            {
                XElement report = reports.Where(x => x.Attribute("type").Value == rt.Name).FirstOrDefault();

                if (report != null)
                {
                    foreach (XElement el in report.Elements("item"))
                    {
                        string id = el.SafeAttribute("id");
                        string name = el.SafeAttribute("name");
                        string description = el.SafeAttribute("description");

                        Element e = rt.FindElementByName(id);

                        if (e != null)
                        {
                            // An empty or missing name or description keeps the value already on
                            // the element.
                            if (!string.IsNullOrEmpty(name))
                                e.DisplayName = name;

                            if (!string.IsNullOrEmpty(description))
                                e.Description = description;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves each element's category, type, query and aggregation element by name. Expansion
        /// needs e.Type, so the type must be resolved before CreateExpandedElements is called.
        /// </summary>
        void CreateVirtualElements(ReportTemplateType rt, Query q)
        {
            Logger.Info(string.Format("Report Type = {0}", rt.Name));
            List<Element> expandedElements = new List<Element>();

            foreach (Element e in q.Elements)
            {
                e.Category = rt.ElementCategories.FindByName(e.CategoryName);
                e.Type = ElementTypes.FindByName(e.TypeName);
                e.Query = q;

                e.CallElement = q.Elements.FindByName(e.ElementNameForAggregating);
                if (e.ExpandElements == true)
                    CreateExpandedElements(e, expandedElements);
            }

            // Expanded elements are collected separately and appended after the loop, so
            // q.Elements is not changed while it is being enumerated.
            q.Elements.AddRange(expandedElements);
        }

        /// <summary>
        /// For each dictionary item, a count element and a percent element are made. Example:
        /// element "status" with item "Open" and value "2" gives "status_Open" (TotalCount, value
        /// 2) and "status_Open_prc" (Percent, display "Open (%)"). Item values must parse as
        /// integers.
        /// </summary>
        void CreateExpandedElements(Element e, List<Element> expandedElements)
        {
            // create a list of expanded elements for each enumerated value of element
            foreach (ElementTypeDictionaryItem item in e.Type.Dictionary)
            {
                Element dict_el = CreateExpandedElement(e, item.Name, item.Name);
                dict_el.CalculationMethod = ElementCalculationMethod.TotalCount;
                dict_el.CalculationEvaluatedValue = int.Parse(item.Value);
                dict_el.SelectionField += " = #dictionary#";
                dict_el.ConditionField += " = #dictionary#";
                expandedElements.Add(dict_el);

                dict_el = CreateExpandedElement(e, item.Name + "_prc", item.Name + " (%)");
                dict_el.CalculationMethod = ElementCalculationMethod.Percent;
                dict_el.CalculationEvaluatedValue = int.Parse(item.Value);
                dict_el.SelectionField += " = #dictionary#";
                dict_el.ConditionField += " = #dictionary#";
                expandedElements.Add(dict_el);
            }

            // create a list of expanded elements for each supported display format
            Array displayFormatsAll = Enum.GetValues(typeof(DisplayFormat));
            foreach (DisplayFormat df in displayFormatsAll)
            {
                string displayName = df.GetDescription();
                // A format is kept only if every one of its flag bits is in the type's
                // SupportedFormats, it is not None and it has a description.
                if (df == DisplayFormat.None || (df & e.Type.SupportedFormats) != df || string.IsNullOrEmpty(displayName))
                    continue;

                Element viz_el = CreateExpandedElement(e, df.ToString(), displayName);
                viz_el.SupportedFormats = df;
                if (df == DisplayFormat.DateTime || df == DisplayFormat.Time)
                {
                    // DateTime and Time variants cannot be used for grouping.
                    viz_el.Visibility &= ~ElementVisibility.Grouping;
                }
                expandedElements.Add(viz_el);
            }

            // The parent keeps its other flags but loses Grouping and Visual, so only its expanded
            // variants can be grouped or shown.
            e.Visibility &= ~ElementVisibility.Grouping;
            e.Visibility &= ~ElementVisibility.Visual;
        }

        public Element CreateCADElement(ElementCategory category, Query q, string cadname)
        {
            Logger.Info(string.Format("name = {0}", cadname));
            // When no "cad_string" type exists, a clone of "string" limited to the three CAD
            // formats is used. That clone is not added to ElementTypes, so each such call makes
            // its own.
            ElementType etCAD = ElementTypes.FindByName("cad_string");
            if (etCAD == null)
            {
                etCAD = (ElementType)ElementTypes.FindByName("string").Clone();
                etCAD.SupportedFormats = DisplayFormat.CADValue | DisplayFormat.CADDescription | DisplayFormat.CADValueDescription;
                etCAD.DefaultFormat = DisplayFormat.CADValue;
            }

            Element e = new Element(this);
            e.Query = q;
            e.Name = "CAD_" + cadname;
            e.Type = etCAD;
            e.DisplayName = cadname.FromAsciiUtf8();
            // Selects value and description joined by CHAR(1), with a NULL replaced by an empty
            // string, while conditions filter on the value alone.
            e.SelectionField = "CONCAT_WS(CHAR(1), IFNULL(#tbl#.CADVALUE, ''), IFNULL(#tbl#.CADDESCRIPTION,''))";
            e.ConditionField = "#tbl#.CADVALUE";
            // The alias uses the element count before this element is added. For example, 40
            // elements give "CAD_40" and the next call gives "CAD_41".
            e.TableAlias = "CAD_" + q.Elements.Count.ToString();
            e.Visibility = ElementVisibility.All;
            e.Category = category;

            // An auxiliary list is linked only when a "cadtemplate" list exists. It is created
            // from that template, with %value% replaced by the quoted CAD name, only if the
            // element has no list yet.
            AuxiliaryList alTemplate = AuxiliaryLists.FindDirectoryByName("cadtemplate");
            if (alTemplate != null)
            {
                e.AuxiliaryListName = "CAD_" + cadname;
                if (e.AuxiliaryList == null)
                {
                    AuxiliaryList AList = (AuxiliaryList)alTemplate.Clone();
                    AList.Name = e.AuxiliaryListName;
                    AList.Sql = alTemplate.Sql.Replace("%value%", cadname.QuoteStr("'"));
                    AuxiliaryLists.Add(AList);
                }
            }

            Subquery sq = q.Subqueries.FindByName("cad_common");
            Debug.Assert(sq != null);
            // Each CAD element gets its own copy of the cad_common subquery, named after the
            // element's table alias, with #val# replaced by the quoted CAD name.
            sq = sq.MemberwiseClone();
            sq.Name = e.TableAlias;
            sq.Sql = sq.Sql.Replace("#val#", cadname.QuoteStr("'"));
            q.Subqueries.Add(sq);
            q.Elements.Add(e);
            return e;
        }

        private void AddCADElements(ReportTemplateType rt, Query q)
        {
            Logger.Log();
            if (MxConnection == null)
            {
                Logger.Warning("Cannot add CAD fields due to connection was not specified");
                return;
            }

            // Any failure while querying or building elements is logged and swallowed, so the
            // schema still loads, possibly with none or only some of the CAD elements.
            try
            {
                DataTable dt_cad = new DataTable();
                using (MySqlConnection conn = GD.Instance.ConnectionManager.CreateCustomOpenedConnection(MxConnection))
                {
                    MySqlDataAdapter dataAdapter = new MySqlDataAdapter("SELECT distinct cadname FROM cadvalue", conn);
                    dataAdapter.SelectCommand.CommandTimeout = GD.Instance.ConnectionManager.CommandTimeout;
                    dataAdapter.Fill(dt_cad);
                }

                // One element is created for each distinct cadname, all in the report type's "CAD"
                // category.
                foreach (DataRow dr in dt_cad.Rows)
                {
                    CreateCADElement(rt.ElementCategories.FindByName("CAD"), q, (string)dr[0]);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error while adding CAD elements: " + ex.ToString());
            }
        }
    }
}
