using System.Collections.Generic;
using System.Xml.Linq;
using MXreport.TemplateElements;

namespace MXreport.ValueEditors
{
    /// <summary>
    /// Generic class to manage collection of condition values. 
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ValueList : List<string>
    {
        /// <summary>
        /// Owning clause; its operator's editor decides whether an empty list counts as unspecified
        /// and how values are formatted.
        /// </summary>
        private ConditionClause clause;

        public ValueList(ConditionClause clause)
        {
            this.clause = clause;
        }

        /// <summary>
        /// Check if value is specified or not.
        /// </summary>
        /// <returns></returns>
        public bool HasErrors()
        {
            return NotSpecified();
        }

        /// <summary>
        /// True only when the operator has an editor but no value was entered; operators with
        /// ValueEditorType.None are never unspecified even when empty.
        /// </summary>
        public bool NotSpecified()
        {
            return clause.Operator.Editor != ValueEditorType.None && Count == 0;
        }
        //-----------------------------------------------------------------------------

        public override string ToString()
        {
            if (NotSpecified())
            {
                return "<please, specify>";
            }
            return EditorAbstractFactory.FormatValuesForDisplay(this, clause.Operator.Editor);
        }
        //-------------------------------------------------------------------------

        public string DisplayValue
        {
            get { return ToString(); }
        }


        /// <summary>
        /// A null element yields an empty list; each "Value" child becomes one entry, in document
        /// order.
        /// </summary>
        internal static ValueList FromXElement(XElement xValues, ConditionClause clause)
        {
            ValueList vlist = new ValueList(clause);

            // read all values
            if (xValues != null)
            {
                foreach (XElement xItem in xValues.Elements("Value"))
                {
                    vlist.Add(xItem.Value);
                }
            }

            return vlist;
        }

        /// <summary>
        /// Mirrors FromXElement: one "Value" child per entry, order kept, so a save and load round
        /// trip gives the same list.
        /// </summary>
        internal XElement ToXElement()
        {
            XElement xValues = new XElement("Values");

            // write all values
            foreach (string s in this)
            {
                xValues.Add(new XElement("Value", s));
            }

            return xValues;
        }

        /// <summary>
        /// Replaces contents and also takes the source's clause, so later checks follow the
        /// source's operator.
        /// </summary>
        public void Assign(ValueList src)
        {
            Clear();
            clause = src.clause;
            foreach (string s in src)
                Add(s);
        }
    }
}
