/*
 * One call-direction choice for a count column: the direction, the header title shown for it and
 * whether it is counted. It round-trips through a CallDirection element with Direction, Title and
 * Enabled attributes, matching what the collection class writes and reads for each list entry.
 */
using System.Xml.Linq;
using System.Reflection;
using Cyronex.Utils;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class CallDirectionItem
    {
        public CallDirection Direction { get; set; }
        public string Title { get; set; }
        public bool Enabled { get; set; }

        /// <summary>
        /// Ignores Title and always gives the enum description of Direction, so renaming the header
        /// leaves this value unchanged.
        /// </summary>
        public string DirectionName
        {
            get
            {
                return GetDefaultTitle();
            }
        }

        public string GetDefaultTitle()
        {
            return EnumUtils.GetDescription<CallDirection>(Direction);
        }

        public CallDirectionItem() { }

        public CallDirectionItem(CallDirection direction, string title, bool enabled)
        {
            Direction = direction;
            Title = title;
            Enabled = enabled;
        }

        internal XElement ToXElement()
        {
            // Direction is written as the enum member's name, the attribute that FromXElement
            // reads back as an enum.
            return new XElement("CallDirection",
                new XAttribute("Direction", Direction.ToString()),
                new XAttribute("Title", Title),
                new XAttribute("Enabled", Enabled));
        }

        internal static CallDirectionItem FromXElement(XElement xCallDirection)
        {
            return new CallDirectionItem(
                XmlUtils.SafeAttributeEnum<CallDirection>(xCallDirection, "Direction"),
                XmlUtils.SafeAttribute(xCallDirection, "Title"),
                XmlUtils.SafeAttributeBool(xCallDirection, "Enabled"));
        }
    }
}
