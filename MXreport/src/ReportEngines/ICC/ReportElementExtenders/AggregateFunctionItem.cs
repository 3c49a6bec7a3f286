/*
 * Holds one aggregate output choice for a report column: which function, the header title shown
 * for it and whether it is on. It writes itself to, and rebuilds itself from, a Function element
 * with Func, Title and Enabled attributes, which the collection class uses for each list entry.
 */
using System;
using System.Xml.Linq;
using System.Reflection;
using Cyronex.Utils;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class AggregateFunctionItem
    {
        public bool Enabled { get; set; }
        public AggregateFunction Function { get; set; }
        /// <summary>
        /// Read-only and computed on every read from the enum description, so it always follows
        /// Function and is not written to XML.
        /// </summary>
        public string FunctionName { get { return EnumUtils.GetDescription<AggregateFunction>(Function); } }
        public string Title { get; set; }

        public AggregateFunctionItem() { }

        public AggregateFunctionItem(AggregateFunction function, string title, bool enabled)
        {
            Function = function;
            Title = title;
            Enabled = enabled;
        }

        internal XElement ToXElement()
        {
            return new XElement("Function",
                new XAttribute("Func", Function.ToString()),
                new XAttribute("Title", Title),
                new XAttribute("Enabled", Enabled));
        }

        internal static AggregateFunctionItem FromXElement(XElement xFunc)
        {
            return new AggregateFunctionItem(
                XmlUtils.SafeAttributeEnum<AggregateFunction>(xFunc, "Func"),
                XmlUtils.SafeAttribute(xFunc, "Title"),
                XmlUtils.SafeAttributeBool(xFunc, "Enabled"));
        }
    }
}
