/*
 * One log line of the scheduler service, with severity, time and message, and its round trip
 * through XML. Severity is written as the enum's text. Time is written as the 64-bit value from
 * DateTime.ToBinary, which FromXElement turns back with FromBinary, so the DateTimeKind survives
 * along with the ticks.
 */
using System;
using System.Xml.Linq;
using Cyronex.Utils;

namespace MXreport.Scheduler
{
    public class ServiceLogEntry
    {
        public const string ElementName = "logEntry";

        public ServiceLogSeverity Severity { get; set; }

        public DateTime Time { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Chains to the full constructor: severity defaults to Info and time to the local
        /// DateTime.Now at creation.
        /// </summary>
        public ServiceLogEntry(string message) : this(message, ServiceLogSeverity.Info)
        {
        }

        public ServiceLogEntry(string message, ServiceLogSeverity severity) : this(message, severity, DateTime.Now)
        {
        }

        public ServiceLogEntry(string message, ServiceLogSeverity severity, DateTime time)
        {
            Severity = severity;
            Message = message;
            Time = time;
        }

        public XElement ToXElement()
        {
            return new XElement(ElementName,
                new XElement("severity", Severity),
                new XElement("time", Time.ToBinary()),
                new XElement("message", Message));
        }

        public string ToXmlString()
        {
            return ToXElement().ToString(SaveOptions.DisableFormatting);
        }

        public static ServiceLogEntry FromXElement(XElement x)
        {
            return new ServiceLogEntry(
                XmlUtils.SafeElement(x, "message"),
                XmlUtils.SafeElementEnum<ServiceLogSeverity>(x, "severity"),
                DateTime.FromBinary(XmlUtils.SafeElementInt64(x, "time")));
        }

        public static ServiceLogEntry FromXmlString(string s)
        {
            return FromXElement(XElement.Parse(s));
        }
    }
}
