/*
 * Holds one operator that an element type offers, stored as XML attributes: an internal name, a
 * display name that ToString returns, an SQL string and the kind of value editor.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;
using MXreport.ValueEditors;

namespace MXreport
{
    [Serializable]
    [Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    public class ElementTypeOperator
    {
        public override string ToString() { return this.DisplayName; }

        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string DisplayName;

        [XmlAttribute]
        public string Sql;

        [XmlAttribute("Editor")]
        public ValueEditorType Editor;
    }
}
