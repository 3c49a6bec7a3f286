/*
 * Holds one name/value pair of an element type's dictionary as XML attributes.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace MXreport
{
    [Serializable]
    [Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    public class ElementTypeDictionaryItem
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Value;
    }
}
