/*
 * Element-level extender settings read from XML attributes: each parameter pairs a property name
 * with its text value, and the ReportColumn setter of ReportColumnExtender applies them to
 * matching properties.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace MXreport.TemplateElements
{
    /// <summary>
    /// Parmeters to extender defined on element level
    /// </summary>
    [Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    public class ReportColumnExtenderParameter
    {
        /// <summary>
        /// Must exactly match, case included, the name of a public string or bool property on the
        /// extender, or the parameter is logged and skipped.
        /// </summary>
        [XmlAttribute]
        public string FieldName { get; set; }
        [XmlAttribute]
        public string Value { get; set; }
    }
    /// <summary>
    /// Collection of exender parameters
    /// </summary>
    [Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    public class ReportColumnExtenderParameterCollection : List<ReportColumnExtenderParameter>
    {

    }

    public class SqlTemplateDictionary : Dictionary<string, string>
    {

    }
}
