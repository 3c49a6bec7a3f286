/*
 * List of bucket intervals for a column, written as an Intervals element with one Interval child
 * per entry in list order and read back the same way; a missing Intervals element yields null
 * rather than an empty list.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Reflection;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class BucketIntervalCollection : List<BucketInterval>
    {
        public BucketIntervalCollection Clone()
        {
            BucketIntervalCollection c = new BucketIntervalCollection();
            // New list with the same elements in the same order; adding to or removing from the
            // copy leaves the original list as it was.
            c.AddRange(ToArray());
            return c;
        }

        public static BucketIntervalCollection FromXElement(XElement xProperties)
        {
            XElement xRoot = xProperties.Element("Intervals");
            if (xRoot == null) return null;

            BucketIntervalCollection props = new BucketIntervalCollection();

            foreach (XElement xChild in xRoot.Elements("Interval"))
                props.Add(BucketInterval.FromXElement(xChild));

            return props;
        }

        public XElement ToXElement()
        {
            XElement xRoot = new XElement("Intervals");
            foreach (BucketInterval prop in this)
                xRoot.Add(prop.ToXElement());

            return xRoot;
        }
    }
}
