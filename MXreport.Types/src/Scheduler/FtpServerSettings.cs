/*
 * Holds FTP upload targets and converts them to and from XML, one attribute-only element per
 * server inside a list element. Reading goes through the Safe... helpers, so a missing or bad
 * attribute gives 0, "" or false instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyronex.Utils;

namespace MXreport.Scheduler
{
    /// <summary>
    /// An FTP server the scheduler uploads reports to; tasks refer to it by Id. The password is
    /// plain in memory and encrypted only by SchedulerConfig when it saves.
    /// </summary>
    public class FtpServerSettings
    {
        public int Id { get; set; }
        public string Host { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string Path { get; set; }
        public bool UsePassive { get; set; }

        public override string ToString() => $"ftp://{Host}/{Path}";

        /// <summary>
        /// An absent usePassive attribute reads as false, and a non-numeric id reads as 0.
        /// </summary>
        public static FtpServerSettings FromXElement(XElement x)
        {
            return new FtpServerSettings()
            {
                Id = x.SafeAttributeInt("id"),
                Host = x.SafeAttribute("host"),
                Login = x.SafeAttribute("login"),
                Password = x.SafeAttribute("password"),
                Path = x.SafeAttribute("path"),
                UsePassive = x.SafeAttributeBool("usePassive"),
            };
        }

        /// <summary>
        /// SetAttributeValue drops an attribute whose value is null, so a null Host or Password is
        /// saved as no attribute and comes back as "". Booleans are written as "true" or "false",
        /// which bool.TryParse reads back.
        /// </summary>
        public XElement ToXElement(string name)
        {
            var x = new XElement(name);
            x.SetAttributeValue("id", Id);
            x.SetAttributeValue("host", Host);
            x.SetAttributeValue("login", Login);
            x.SetAttributeValue("password", Password);
            x.SetAttributeValue("path", Path);
            x.SetAttributeValue("usePassive", UsePassive);
            return x;
        }
    }

    public class FtpServerSettingsCollection : List<FtpServerSettings>
    {
        const string TagItem = "ftpServer";

        /// <summary>
        /// A null element gives an empty collection.
        /// </summary>
        public static FtpServerSettingsCollection FromXElement(XElement xList)
        {
            var res = new FtpServerSettingsCollection();
            // Only direct children named ftpServer are read. Other elements are skipped, and
            // duplicate Ids are kept as they are.
            if (xList != null)
                res.AddRange(xList.Elements(TagItem).Select(FtpServerSettings.FromXElement));
            return res;
        }

        public XElement ToXElement(string name) => new XElement(name, this.Select(s => s.ToXElement(TagItem)));
    }
}
