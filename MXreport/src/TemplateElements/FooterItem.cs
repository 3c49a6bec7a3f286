/*
 * Keeps a list of named footer items, each holding a string array sized at construction;
 * FindByName returns the first item with an exactly equal name, or null.
 */
using System.Collections.Generic;
using System.Reflection;

namespace MXreport.TemplateElements
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class FooterHelper
    {
        public List<FooterHelper.FooterItem> Items = new List<FooterHelper.FooterItem>();

        public FooterHelper.FooterItem FindByName(string name)
        {
            foreach (FooterHelper.FooterItem item in Items)
            {
                if (item.Name == name)
                    return item;
            }

            return null;
        }

        public class FooterItem
        {
            public FooterItem(string name, int count)
            {
                // Slots start null; a negative count makes the array allocation throw.
                Values = new string[count];
                Name = name;
            }
            public string[] Values;
            public string Name;
        }
    }
}
