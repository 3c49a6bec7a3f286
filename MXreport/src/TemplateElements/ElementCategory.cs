/*
 * A named element category with an optional parent category name, both serialized as XML
 * attributes; its element list is filled at runtime by Element.Category and is not serialized.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace MXreport.TemplateElements
{
    [Serializable]
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ElementCategory
    {
        [XmlAttribute]
        public string Name;
        [XmlAttribute]
        public string ParentCategory;

        public override string ToString()
        {
            return Name;
        }
        [XmlIgnore]
        public ElementCollection elements = new ElementCollection();
    }
}
