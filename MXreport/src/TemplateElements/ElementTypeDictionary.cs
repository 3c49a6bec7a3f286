/*
 * A value-to-name lookup list: Decode returns the Name of the first item whose Value equals id
 * under culture-sensitive string.Compare, or returns id itself when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;

namespace MXreport.TemplateElements
{
    [Serializable]
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ElementTypeDictionary : List<ElementTypeDictionaryItem>
    {
        public string Decode(string id)
        {
            foreach (var item in this)
            {
                if (string.Compare(item.Value, id) == 0)
                    return item.Name;
            }

            return id;
        }
    }
}
