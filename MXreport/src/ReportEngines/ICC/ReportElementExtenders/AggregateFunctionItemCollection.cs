/*
 * Ordered list of aggregate output choices for one column, with shortcuts that build items and an
 * XML form: an OutputFunctions element holding one Function child per item, in list order.
 * FromXElement returns null when that section is missing, and the base extender answers null by
 * loading the default functions.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Reflection;
using Cyronex.Utils;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class AggregateFunctionItemCollection : List<AggregateFunctionItem>
    {
        internal const string XmlRoot = "OutputFunctions";
        internal const string XmlChild = "Function";

        public void Add(AggregateFunction function, string title, bool enabled)
        {
            base.Add(new AggregateFunctionItem(function, title, enabled));
        }

        public void Add(AggregateFunction function, bool enabled)
        {
            // With no title given, the enum's abbreviation from EnumUtils becomes the header
            // title.
            base.Add(new AggregateFunctionItem(function, EnumUtils.GetAbbreviation<AggregateFunction>(function), enabled));
        }

        public AggregateFunctionItemCollection Clone()
        {
            AggregateFunctionItemCollection clonedCollection = new AggregateFunctionItemCollection();
            // Copies the list but not the items: both collections hold the same item objects, so
            // editing an item's Title or Enabled through the copy also changes it in the original.
            clonedCollection.AddRange(ToArray());
            return clonedCollection;
        }

        internal XElement ToXElement()
        {
            XElement xRoot = new XElement(XmlRoot);
            foreach (AggregateFunctionItem prop in this)
                xRoot.Add(prop.ToXElement());

            return xRoot;
        }

        internal static AggregateFunctionItemCollection FromXElement(XElement xProperties)
        {
            XElement xRoot = xProperties.Element(XmlRoot);
            if (xRoot == null) return null;

            AggregateFunctionItemCollection props = new AggregateFunctionItemCollection();

            foreach (XElement xChild in xRoot.Elements(XmlChild))
                props.Add(AggregateFunctionItem.FromXElement(xChild));

            return props;
        }
    }
}
