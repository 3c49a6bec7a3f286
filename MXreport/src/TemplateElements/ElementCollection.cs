/*
 * Holds report elements and finds one by exact, case-sensitive name.
 */
using System;
using System.Collections.Generic;
using MXreport.ValueEditors;
using Cyronex.Utils;
using Resources = MXreport.Properties.Resources;

namespace MXreport.TemplateElements
    {
    [Serializable]
    [System.Reflection.Obfuscation(Feature ="renaming", ApplyToMembers=true)]
    public class ElementCollection : List<Element>
        {
        /// <summary>
        /// Returns the first match, or null when there is none.
        /// </summary>
        public Element FindByName(string elementName)
            {
            foreach (Element element in this)
                if (element.Name == elementName)
                    return element;
            return null;
            }
        }
    }
