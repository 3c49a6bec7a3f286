/*
 * A named SQL fragment with a Requires attribute, held in a collection searchable by name; all
 * three fields serialise as XML attributes.
 */
using System;
using System.Collections.Generic;
using Resources = MXreport.Properties.Resources ;

namespace MXreport.TemplateElements
	{
    [Serializable]
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class Subquery
		{
		[System.Xml.Serialization.XmlAttribute]
        public string		Name;
		[System.Xml.Serialization.XmlAttribute]
        public string		Sql;
		[System.Xml.Serialization.XmlAttribute]
		public string		Requires;

        /// <summary>
        /// Returns a shallow copy; since all three fields are strings, the copy stays independent
        /// of the original.
        /// </summary>
        public Subquery MemberwiseClone()
            {
            return (Subquery) base.MemberwiseClone();
            }
		}

    [Serializable]
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class SubqueryCollection : List<Subquery>
		{
		/// <summary>
		/// Returns the first case-sensitive name match, or null when none matches.
		/// </summary>
		public Subquery FindByName(string name)
			{
			foreach (Subquery sq in this)
				if (sq.Name == name)
					return sq;
			return null;
			}
		}
	}
