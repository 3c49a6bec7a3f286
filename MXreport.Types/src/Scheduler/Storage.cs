/*
 * Describes named output storages, each with a type plus FTP, e-mail and folder sub-settings, and
 * their XML form. StorageCollection reads and writes a storages element of item children. Storage
 * writes its type and name as attributes and each sub-setting as a child element. The sub-setting
 * classes keep their fields as attributes.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Cyronex.Utils;

namespace MXreport.Scheduler
{
    public class Storage
    {
        public StorageType StorageType { get; set; }

        public string Name{ get; set; }

        /// <summary>
        /// All three sub-settings are read whatever the type is, and each FromXElement returns an
        /// empty object for a missing child, so a parsed Storage never has a null FTP, EMail or
        /// Folder.
        /// </summary>
        public static Storage FromXElement(XElement x)
        {
            return new Storage()
            {
                StorageType = XmlUtils.SafeAttributeEnum<StorageType>(x, "type"),
                Name = XmlUtils.SafeAttribute(x, "name"),            
                FTP = FTPStorage.FromXElement(x.Element("ftp")),
                EMail = EMailStorage.FromXElement(x.Element("email")),
                Folder = FolderSotrage.FromXElement(x.Element("folder")),          
            };
        }

        public XElement ToXElement()
        {
            // Needs Name, FTP, EMail and Folder to be non-null: XAttribute rejects a null value
            // and a null sub-setting fails on ToXElement. A Storage made with new has null
            // sub-settings until they are assigned.
            return new XElement("item",
                new XAttribute("type", this.StorageType),
                new XAttribute("name", this.Name),
                FTP.ToXElement(),
                EMail.ToXElement(),
                Folder.ToXElement()
                );
        }

        public FTPStorage FTP { get; set; }
        public EMailStorage EMail { get; set; }
        public FolderSotrage Folder { get; set; }       
     
    }

    public class StorageCollection : List<Storage>
    {
        public static StorageCollection FromXElement(XElement xStorages)
        {
            var storageCollection = new StorageCollection();

            // No storages element gives an empty collection, and only children named item are
            // read.
            if (xStorages != null)
            {
                foreach (var xStorage in xStorages.Elements("item"))
                {
                    storageCollection.Add(Storage.FromXElement(xStorage));
                }
            }

            return storageCollection;
        }

        public XElement ToXElement()
        {
            var xStorages = new XElement("storages");
            foreach (var storage in this)
            {
                xStorages.Add(storage.ToXElement());
            }

            return xStorages;
        }
      
    }

    public class FTPStorage
    {
        public string Path { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }

        public static FTPStorage FromXElement(XElement x)
        {
            var ftp = new FTPStorage();
            if (x != null)
            {
                ftp.Path = XmlUtils.SafeAttribute(x, "path");
                ftp.Login = XmlUtils.SafeAttribute(x, "login");
                ftp.Password = XmlUtils.SafeAttribute(x, "password");
            }
            return ftp;
        }

        public XElement ToXElement()
        {
            // SetAttributeValue skips null values, so an unset field is left out of the element.
            var x = new XElement("ftp");

            x.SetAttributeValue("path", this.Path);
            x.SetAttributeValue("login", this.Login);
            x.SetAttributeValue("password", this.Password);
            return x;
        }
    }

    public class FolderSotrage
    {
        public string Path { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }

        public static FolderSotrage FromXElement(XElement x)
        {
            var folder = new FolderSotrage();
            if (x != null)
            {
                folder.Path = XmlUtils.SafeAttribute(x, "path");
                folder.Login = XmlUtils.SafeAttribute(x, "login");
                folder.Password = XmlUtils.SafeAttribute(x, "password");
            }
            return folder;
        }

        public XElement ToXElement()
        {
            // Same attribute layout as FTPStorage, under a folder element.
            var x = new XElement("folder");

            x.SetAttributeValue("path", this.Path);
            x.SetAttributeValue("login", this.Login);
            x.SetAttributeValue("password", this.Password);
            return x;
        }
    }

    public class EMailStorage
    {
        public string Host { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string EMail { get; set; }

        public static EMailStorage FromXElement(XElement x)
        {
            var mail = new EMailStorage();
            if (x != null)
            {
                mail.Host = XmlUtils.SafeAttribute(x, "host");
                mail.Login = XmlUtils.SafeAttribute(x, "login");
                mail.Password = XmlUtils.SafeAttribute(x, "password");
                mail.EMail = XmlUtils.SafeAttribute(x, "email");
            }
            return mail;
        }

        public XElement ToXElement()
        {
            // Adds the email attribute to the host, login and password set; null values are left
            // out, as in FTPStorage.
            var x = new XElement("email");

            x.SetAttributeValue("host", this.Host);
            x.SetAttributeValue("login", this.Login);
            x.SetAttributeValue("password", this.Password);
            x.SetAttributeValue("email", this.EMail);
            return x;
        }
    }
}
