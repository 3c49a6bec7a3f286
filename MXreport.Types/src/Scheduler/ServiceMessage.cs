/*
 * A command message with optional text, serialized to and from a small message element. Each
 * constructed instance takes the next value of a static counter as its id, so ids grow in creation
 * order within one process; FromXmlString overwrites that id with the one in the XML.
 */
using System.Xml.Linq;
using Cyronex.Utils;


namespace MXreport.Scheduler
{
    public class ServiceMessage
    {
        ServiceCommand command;
        
        public ServiceCommand Command
        {
            get => command;
            set => command = value;
        }

        /// <summary>
        /// Shared by all instances and bumped by every constructor call, including the one inside
        /// FromXmlString, so parsing also uses up an id.
        /// </summary>
        static int IDENTITY;
        int id;

        public int Id
        {
            get => id;
            set => id = value;
        }

        string text;

        public string Text
        {
            get
            {
                // A null value is swapped for the empty string on first read, so ToXmlString never
                // writes a null text.
                if (text == null)
                {
                    Text = string.Empty;
                }
                return text;
            }
            set => text = value;
        }

        public ServiceMessage() : this(ServiceCommand.Unknown)
        {
        }

        public ServiceMessage(ServiceCommand command) : this(command, null)
        {
        }

        public ServiceMessage(ServiceCommand command, string text)
        {
            Command = command;
            Text = text;
            id = ++IDENTITY;
        }

        public static ServiceMessage FromXmlString(string msg)
        {
            var message = new ServiceMessage();
            var x = XElement.Parse(msg);
            message.Command = XmlUtils.SafeElementEnum<ServiceCommand>(x, "command");
            message.Text = XmlUtils.SafeElement(x, "text");
            message.id = (int)XmlUtils.SafeElementInt64(x, "id");
            return message;
        }

        public string ToXmlString()
        {
            var x = new XDocument();
            x.Add(new XElement("message",
                new XElement("command", Command),
                new XElement("text", Text)));
            // Only a positive id is written, and it goes first inside message; constructed
            // messages get ids counting up from 1.
            if (id > 0) x.Root.AddFirst(new XElement("id", id));
            return x.ToString(SaveOptions.DisableFormatting);
        }
    }
}
