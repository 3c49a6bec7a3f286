/*
 * Defines a query's SQL, its alternative SQL, its elements, subqueries and included tables as
 * XmlSerializer fields, plus list types for queries and report template types.
 */
using System.Collections.Generic;


namespace MXreport.TemplateElements
	{
    [System.Serializable]
    [System.Reflection.Obfuscation(Feature ="renaming", ApplyToMembers=true)]
    public class Query
		{
        [System.Xml.Serialization.XmlElement]
		public string Sql;
        [System.Xml.Serialization.XmlElement]
		public string AltSql;
        [System.Xml.Serialization.XmlArray]
		public ElementCollection Elements = new ElementCollection();
        [System.Xml.Serialization.XmlArray]
		public SubqueryCollection Subqueries = new SubqueryCollection();
        [System.Xml.Serialization.XmlAttribute]
        public string IncludedTables;
		}

    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class QueryList : List<Query>
        {
        }


    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ReportTemplateTypeCollection : List<ReportTemplateType>
		{
        /// <summary>
        /// Returns the first type whose name matches exactly and case-sensitively, or null when
        /// none matches.
        /// </summary>
        public ReportTemplateType FindByName(string reportTypeName)
			{
			foreach (ReportTemplateType type in this)
				if (type.Name == reportTypeName)
					return type;

			return null;
			}
		}
    }
