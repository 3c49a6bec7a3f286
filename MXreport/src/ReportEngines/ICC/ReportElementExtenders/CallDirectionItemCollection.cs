/*
 * Ordered list of call-direction choices, with shortcuts for adding items, a copying Clone used by
 * the grid editor, and an XML form: a CallDirections element holding one CallDirection child per
 * item. A missing CallDirections section makes FromXElement return null, which the base extender
 * answers by loading the default directions.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Cyronex.Utils;
using System.Reflection;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class CallDirectionItemCollection : List<CallDirectionItem>
    {
        internal const string XmlRoot = "CallDirections";
        internal const string XmlChild = "CallDirection";

        internal void Add(CallDirection direction, string title, bool enabled)
        {
            base.Add(new CallDirectionItem(direction, title, enabled));
        }

        internal void Add(CallDirection direction, bool enabled)
        {
            // With no title given, the header title is the direction's enum abbreviation.
            base.Add(new CallDirectionItem(direction, EnumUtils.GetAbbreviation<CallDirection>(direction), enabled));
        }

        /// <summary>
        /// Deep copy: each item is copied, so title or Enabled edits made through the copy do not
        /// reach the original.
        /// </summary>
        internal CallDirectionItemCollection Clone()
        {
            CallDirectionItemCollection clonedCollection = new CallDirectionItemCollection();
            foreach (CallDirectionItem item in this)
                clonedCollection.Add(item.Direction, item.Title, item.Enabled);
            return clonedCollection;
        }

        internal XElement ToXElement()
        {
            XElement xRoot = new XElement(XmlRoot);
            // Items are written in list order, the order that FromXElement restores.
            foreach (CallDirectionItem prop in this)
                xRoot.Add(prop.ToXElement());

            return xRoot;
        }

        internal static CallDirectionItemCollection FromXElement(XElement xProperties)
        {
            XElement xRoot = xProperties.Element(XmlRoot);
            // Only the CallDirections child of the given element is read, and its CallDirection
            // children keep their document order; other child elements are passed over.
            if (xRoot == null) return null;

            CallDirectionItemCollection props = new CallDirectionItemCollection();

            foreach (XElement xChild in xRoot.Elements(XmlChild))
                props.Add(CallDirectionItem.FromXElement(xChild));

            return props;
        }
    }
}
