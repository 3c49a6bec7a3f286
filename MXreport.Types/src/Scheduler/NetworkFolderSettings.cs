using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyronex.Utils;

namespace MXreport.Scheduler
{
    /// <summary>
    /// A network (UNC) folder the scheduler copies reports to, with optional credentials; tasks
    /// refer to it by Id. The password is encrypted only by SchedulerConfig when it saves.
    /// </summary>
    public class NetworkFolderSettings
    {
        public int Id { get; set; }
        public string Path { get; set; }
        public bool UseAuth { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }

        public override string ToString() => Path;

        public static NetworkFolderSettings FromXElement(XElement x)
        {
            return new NetworkFolderSettings()
            {
                Id = x.SafeAttributeInt("id"),
                Path = x.SafeAttribute("path"),
                UseAuth = x.SafeAttributeBool("useAuth"),
                Login = x.SafeAttribute("login"),
                Password = x.SafeAttribute("password"),
            };
        }

        public XElement ToXElement(string name)
        {
            var x = new XElement(name);
            x.SetAttributeValue("id", Id);
            x.SetAttributeValue("path", Path);
            x.SetAttributeValue("useAuth", UseAuth);
            x.SetAttributeValue("login", Login);
            x.SetAttributeValue("password", Password);
            return x;
        }
    }

    public class NetworkFolderSettingsCollection : List<NetworkFolderSettings>
    {
        const string TagItem = "networkFolder";

        /// <summary>
        /// A null element gives an empty collection.
        /// </summary>
        public static NetworkFolderSettingsCollection FromXElement(XElement xList)
        {
            var res = new NetworkFolderSettingsCollection();
            if (xList != null)
                res.AddRange(xList.Elements(TagItem).Select(NetworkFolderSettings.FromXElement));
            return res;
        }

        public XElement ToXElement(string name) => new XElement(name, this.Select(s => s.ToXElement(TagItem)));
    }
}
