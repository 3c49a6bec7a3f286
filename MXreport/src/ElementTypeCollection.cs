/*
 * Keeps element types in a list and finds one by an exact, case-sensitive name match, returning
 * the first match or null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MXreport
{
    [Serializable]
    [Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    public class ElementTypeCollection : List<ElementType>
    {
        public ElementType FindByName(string typeName)
        {
            foreach (ElementType ElemType in this)
                if (ElemType.Name == typeName)
                    return ElemType;

            return null;
        }
    }
}
