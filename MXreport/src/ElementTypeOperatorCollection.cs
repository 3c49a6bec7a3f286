/*
 * Keeps an element type's operators and finds one by name, ignoring case under the invariant
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Cyronex.Utils.Logger;

namespace MXreport
{
    [Serializable]
    [Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    public class ElementTypeOperatorCollection : List<ElementTypeOperator>
    {
        public ElementTypeOperator FindByName(string _name)
        {
            // Passes false so that a missing name is only logged.
            return FindByName(_name, false);
        }

        public ElementTypeOperator FindByName(string _name, bool throwException)
        {
            foreach (ElementTypeOperator _operator in this)
                if (_operator.Name.Equals(_name, StringComparison.InvariantCultureIgnoreCase))
                    return _operator;

            // Runs only when no operator matched: it logs the missing name, passes throwException
            // to the logger, and returns null if the logger does not throw.
            Logger.Error("Operator: " + _name + " not found", throwException);
            return null;
        }
    }
}
