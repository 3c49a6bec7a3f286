/*
 * A category list searched by exact, case-sensitive name: FindByName returns the first match, or
 * logs an error and returns null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Cyronex.Utils.Logger;

namespace MXreport.TemplateElements
{
    [Serializable]
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ElementCategoryCollection : List<ElementCategory>
    {
        public ElementCategory FindByName(string categoryName)
        {
            
            foreach (var item in this)
            {
                if (item.Name == categoryName)
                    return item;
            }

            // A null name gets logged without the name.
            if(categoryName != null)
            {
                Logger.Error("Element category not found: " + categoryName);
            }
            else
            {
                Logger.Error("Element category not found");
            }
            return null;

        }
    }
}
