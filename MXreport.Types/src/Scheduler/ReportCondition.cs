using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyronex.Utils;

namespace MXreport.Scheduler
{
    /// <summary>
    /// The values a scheduled run gives one parameter condition of a report template, by element
    /// and operator name: &lt;condition element=".." operator=".."&gt;&lt;value&gt;..&lt;/value&gt;&lt;/condition&gt;.
    /// </summary>
    public class ReportCondition
    {
        public string ElementName { get; set; }
        public string OperatorName { get; set; }
        public List<string> Values { get; } = new List<string>();

        public static ReportCondition FromXElement(XElement x)
        {
            var c = new ReportCondition() { ElementName = x.SafeAttribute("element"), OperatorName = x.SafeAttribute("operator") };
            c.Values.AddRange(x.Elements("value").Select(v => v.Value));
            return c;
        }

        public XElement ToXElement()
        {
            var x = new XElement("condition", Values.Select(v => new XElement("value", v)));
            x.SetAttributeValue("element", ElementName);
            x.SetAttributeValue("operator", OperatorName);
            return x;
        }
    }

    public class ReportConditionCollection : List<ReportCondition>
    {
        /// <summary>
        /// The index-th (from 0) condition on the element, for templates that use one element in
        /// several conditions; null when there is none.
        /// </summary>
        public ReportCondition FindByElement(string elementName, int index)
        {
            return this.Where(c => c.ElementName == elementName).ElementAtOrDefault(index);
        }
    }
}
