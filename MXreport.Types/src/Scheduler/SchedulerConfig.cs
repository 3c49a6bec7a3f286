/*
 * Holds the scheduler's whole configuration (connections, FTP servers, network folders, storages,
 * tasks and SMTP settings) and moves it between an XML file and objects. CreateFromFile reads the
 * file or starts with empty text, then hands the text to FromXmlString. If the config is below
 * version 3, it backs up the old file and saves the config again. When loading a version 3 or
 * higher file, passwords inside the document are decrypted before the collections parse it. On
 * Save, GetXDocument builds a fresh document and EncryptPasswords rewrites it, so objects in
 * memory hold plain passwords and the file holds encrypted ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Cyronex.Utils;

namespace MXreport.Scheduler
{
    public class SchedulerConfig
    {
        /// <summary>
        /// Names read by FromXmlString and the password passes must match the ones GetXDocument and
        /// the collections write; TagItem, TagFtpServerItem and TagNetworkFolderItem are the child
        /// names the password passes look for inside each list.
        /// </summary>
        const string TagConfig = "config";
        const string TagVersion = "version";
        const string TagConnections = "connections";
        const string TagItem = "item";
        const string TagFtpServersList = "ftpServers";
        const string TagFtpServerItem = "ftpServer";
        const string TagNetworkFoldersList = "networkFolders";
        const string TagNetworkFolderItem = "networkFolder";
        const string TagStorages = "storages";
        const string TagTasks = "tasks";
        const string TagEnableEmail = "enableEmail";
        const string TagSmtp = "smtp";

        public static string PipeName = @"\\.\pipe\MXreportSchedulerServicePipe";
        public static int RELEASE_VERSION = 1;

        Types.MXConnectionCollection mxConnections = new Types.MXConnectionCollection();
        public Types.MXConnectionCollection MXConnections
        {
            get => mxConnections;
            set => mxConnections = value;
        }

        int version { get; set; }
        /// <summary>
        /// Version 3 or above means the passwords in the file are encrypted; FromXmlString reads it
        /// from the root's version attribute and GetXDocument writes it back there.
        /// </summary>
        public int Version
        {
            get => version;
            set => version = value;
        }

        StorageCollection storages = new StorageCollection();
        public StorageCollection Storages
        {
            get => storages;
            set => storages = value;
        }

        FtpServerSettingsCollection ftpServers = new FtpServerSettingsCollection();
        public FtpServerSettingsCollection FtpServers
        {
            get => ftpServers;
            set => ftpServers = value;
        }

        NetworkFolderSettingsCollection networkFolders = new NetworkFolderSettingsCollection();
        public NetworkFolderSettingsCollection NetworkFolders
        {
            get => networkFolders;
            set => networkFolders = value;
        }

        TaskCollection tasks = new TaskCollection();
        public TaskCollection Tasks
        {
            get => tasks;
            set => tasks = value;
        }

        bool enableEmail = false;
        public bool EnableEmail
        {
            get => enableEmail;
            set => enableEmail = value;
        }

        SmtpSettings smtpSettings = new SmtpSettings();
        public SmtpSettings SmtpSettings
        {
            get => smtpSettings;
            set => smtpSettings = value;
        }

        /// <summary>
        /// Looks up a task whose Connection compares equal to con with ==; the FTP and network
        /// folder lookups below work the same way on their own task properties.
        /// </summary>
        public Task FindTaskWithConnection(Types.MXConnection con)
        {
            return Tasks.Find(x => x.Connection == con);
        }

        public Task FindTaskWithFtp(FtpServerSettings ftp)
        {
            return Tasks.Find(x => x.FtpServer == ftp);
        }

        public Task FindTaskWithNetworkFolder(NetworkFolderSettings networkFolder)
        {
            return Tasks.Find(x => x.NetworkFolder == networkFolder);
        }



        /// <summary>
        /// Keeps each task that has at least one report whose ReportPath appears in reports, and
        /// FindTasksWithoutReports is its exact complement. For reports {"a"}, a task with paths
        /// "a" and "b" lands here, and one with only "b" lands in the other list.
        /// </summary>
        public List<Task> FindTasksWithReports(IEnumerable<string> reports)
        {
            return Tasks.FindAll(t => t.Reports.Any(r => reports.Contains(r.ReportPath)));
        }

        public List<Task> FindTasksWithoutReports(IEnumerable<string> reports)
        {
            return Tasks.FindAll(t => !t.Reports.Any(r => reports.Contains(r.ReportPath)));
        }

        public bool IsTasksWithEmailsPresent()
        {
            // True when at least one task has a non-empty Emails array; it counts every matching
            // task rather than stopping at the first.
            return Tasks.Count(x => x.Emails.Length > 0) > 0;
        }

        /// <summary>
        /// Walks every report of every task. For example, with oldPath "Reports/Old" and newPath
        /// "Reports/New", "Reports/Old/daily" becomes "Reports/New/daily".
        /// </summary>
        public bool UpdateReportPath(string oldPath, string newPath)
        {
            var result = false;
            foreach (var t in Tasks)
            {
                foreach (var report in t.Reports)
                {
                    // Matches by prefix and swaps only the leading oldPath in the path.
                    // Returns true if any report changed.
                    if (report.ReportPath.StartsWith(oldPath))
                    {
                        report.ReportPath = newPath + report.ReportPath.Substring(oldPath.Length);
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A null or empty string gives a default config with Version 0 and empty collections,
        /// which CreateFromFile then treats as an old version. Tasks are parsed after the other
        /// collections are assigned to cfg, which is passed in; moving that line earlier would hand
        /// it a config whose other collections are still empty.
        /// </summary>
        public static SchedulerConfig FromXmlString(string xml, TimeZoneInfo tz, UI.TemplateElements.AuxiliaryLists auxiliaryLists)
        {
            var cfg = new SchedulerConfig();

            if (!string.IsNullOrEmpty(xml))
            {
                var xDoc = XDocument.Parse(xml);

                cfg.Version = XmlUtils.SafeAttributeInt(xDoc.Root, TagVersion);

                // Decryption runs on the raw document before any collection parses it, so the
                // parsed objects receive plain passwords; files below version 3 are read as they
                // are.
                if (cfg.version >= 3) 
                {
                    xDoc = DecryptPasswords(xDoc);
                }

                cfg.MXConnections = Types.MXConnectionCollection.FromXElement(xDoc.Root.Element(TagConnections));
                cfg.FtpServers = FtpServerSettingsCollection.FromXElement(xDoc.Root.Element(TagFtpServersList));
                cfg.NetworkFolders = NetworkFolderSettingsCollection.FromXElement(xDoc.Root.Element(TagNetworkFoldersList));
                cfg.Storages = StorageCollection.FromXElement(xDoc.Root.Element(TagStorages));
                cfg.Tasks = TaskCollection.FromXElement(cfg, xDoc.Root.Element(TagTasks), tz, auxiliaryLists);
                cfg.EnableEmail = XmlUtils.SafeElementBool(xDoc.Root, TagEnableEmail);
                cfg.SmtpSettings = SmtpSettings.FromXElement(xDoc.Root.Element(TagSmtp));
            }

            return cfg;
        }

        string filename;

        /// <summary>
        /// A missing file yields empty text and so a default config; its filename is still
        /// recorded, so the upgrade step below writes a new file at that path.
        /// </summary>
        public static SchedulerConfig CreateFromFile(string filename, TimeZoneInfo tz, UI.TemplateElements.AuxiliaryLists auxiliaryLists)
        {
            string text = "";
            if (System.IO.File.Exists(filename))
            {
                text = System.IO.File.ReadAllText(filename);
                Cyronex.Utils.Logger.Logger.Info("Scheduler config loaded from file: " + filename);
            }
            else 
            { 
                Cyronex.Utils.Logger.Logger.Info("Scheduler config not found: " + filename);
            }

            SchedulerConfig cfg = FromXmlString(text, tz, auxiliaryLists);
            Cyronex.Utils.Logger.Logger.Info("Scheduler config version: " + cfg.Version.ToString());

            // Save writes to this path, and only CreateFromFile sets it.
            cfg.filename = filename;

            // Trace for a version 2 file: it was read without decryption, copied to
            // "<filename>.bkp2", set to Version 3 and saved with encrypted passwords, so the next
            // load decrypts them. A missing file has version 0, gets no backup and is created at
            // version 3.
            if (cfg.Version < 3)
            {
                if (System.IO.File.Exists(filename))
                {
                    System.IO.File.Copy(filename, filename + ".bkp" + cfg.Version.ToString(), true);
                }

                cfg.Version = 3;
                cfg.Save();
                Cyronex.Utils.Logger.Logger.Info("Scheduler config has been updated to version: " + cfg.Version.ToString());
            }

            return cfg;
        }

        public string ToXmlString()
        {
            // Produces the document on one line and without encrypting passwords, unlike Save.
            return GetXDocument().ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Each list is written under the tag FromXmlString reads; the FTP and network folder
        /// collections take their list tag as an argument. The version attribute is added after the
        /// child elements but still lands on the root config element.
        /// </summary>
        XDocument GetXDocument()
        {
            var xDoc = new XDocument();
            var xConfig = new XElement(TagConfig,
                                MXConnections.ToXElement(),
                                FtpServers.ToXElement(TagFtpServersList),
                                NetworkFolders.ToXElement(TagNetworkFoldersList),
                                Storages.ToXElement(),
                                Tasks.ToXElement(),
                                new XElement(TagEnableEmail, EnableEmail),
                                SmtpSettings.ToXElement()
            );

            xConfig.Add(new XAttribute(TagVersion, Version));
            xDoc.Add(xConfig);
            return xDoc;
        }


        public void Save()
        {
            // Encryption runs on a document built just for this call, so the objects' own password
            // fields stay plain.
            var xDoc = EncryptPasswords(GetXDocument());
            xDoc.Save(filename);
        }

        /// <summary>
        /// For each connection, FTP server and network folder item, and for the smtp element, the
        /// XML is parsed into its settings object. The password fields are replaced with their
        /// AES-encrypted form, and the element is swapped for the object's re-serialized XML in the
        /// same place. DecryptPasswords walks the same sections in the same order with DecryptAes,
        /// so the two must change together.
        /// </summary>
        static XDocument EncryptPasswords(XDocument xDoc) 
        {
            Cyronex.Utils.Logger.Logger.Info("<<CRYPTO>> Encrypt Passwords");
            //databases
            var xConnections = xDoc.Root.Element(TagConnections).Elements(TagItem);

            // The Elements query is lazy, so Count and ElementAt re-read the current children on
            // every pass, including ones already replaced.
            for (int i = 0; i < xConnections.Count(); i++)
            {
                var con = Types.MXConnection.FromXElement(xConnections.ElementAt(i));
                //MX settings
                con.MXPassword = Cyronex.Utils.CryptoUtils.EncryptAes(con.MXPassword);
                //MySQL settings
                con.MySqlPassword = Cyronex.Utils.CryptoUtils.EncryptAes(con.MySqlPassword);

                xConnections.ElementAt(i).ReplaceWith(con.ToXElement());
            }




            //FtpServers
            var xFtpServers = xDoc.Root.Element(TagFtpServersList).Elements(TagFtpServerItem);

            for (int i = 0; i < xFtpServers.Count(); i++)
            {
                var ftp = FtpServerSettings.FromXElement(xFtpServers.ElementAt(i));
                //Ftp settings
                ftp.Password = Cyronex.Utils.CryptoUtils.EncryptAes(ftp.Password);

                xFtpServers.ElementAt(i).ReplaceWith(ftp.ToXElement(TagFtpServerItem));
            }




            //NetworkFolders
            var xNetworkFolders = xDoc.Root.Element(TagNetworkFoldersList).Elements(TagNetworkFolderItem);

            for (int i = 0; i < xNetworkFolders.Count(); i++)
            {
                var net = NetworkFolderSettings.FromXElement(xNetworkFolders.ElementAt(i));
                //Network folder settings
                net.Password = Cyronex.Utils.CryptoUtils.EncryptAes(net.Password);

                xNetworkFolders.ElementAt(i).ReplaceWith(net.ToXElement(TagNetworkFolderItem));
            }




            //SMTP settings
            var xSmtp = xDoc.Root.Element(TagSmtp);
            // The smtp element is handled once rather than as a list; SmtpSettings.FromXElement
            // clears the password when useAuth is false, so in that case an empty password is what
            // gets encrypted.
            var smtp = SmtpSettings.FromXElement(xSmtp);
            smtp.Password = Cyronex.Utils.CryptoUtils.EncryptAes(smtp.Password);
            xSmtp.ReplaceWith(smtp.ToXElement());

            return xDoc;
        }

        /// <summary>
        /// Inverse of EncryptPasswords, called by FromXmlString only for version 3 or above; it
        /// changes the given document in place and returns it.
        /// </summary>
        static XDocument DecryptPasswords(XDocument xDoc)
        {
            Cyronex.Utils.Logger.Logger.Info("<<CRYPTO>> Decrypt Passwords");

            //databases
            var xConnections = xDoc.Root.Element(TagConnections).Elements(TagItem);

            for (int i = 0; i < xConnections.Count(); i++)
            {
                var con = Types.MXConnection.FromXElement(xConnections.ElementAt(i));
                //MX settings
                con.MXPassword = Cyronex.Utils.CryptoUtils.DecryptAes(con.MXPassword);
                //MySQL settings
                con.MySqlPassword = Cyronex.Utils.CryptoUtils.DecryptAes(con.MySqlPassword);

                xConnections.ElementAt(i).ReplaceWith(con.ToXElement());
            }




            //FtpServers
            var xFtpServers = xDoc.Root.Element(TagFtpServersList).Elements(TagFtpServerItem);

            for (int i = 0; i < xFtpServers.Count(); i++)
            {
                var ftp = FtpServerSettings.FromXElement(xFtpServers.ElementAt(i));
                //Ftp settings
                ftp.Password = Cyronex.Utils.CryptoUtils.DecryptAes(ftp.Password);

                xFtpServers.ElementAt(i).ReplaceWith(ftp.ToXElement(TagFtpServerItem));
            }




            //NetworkFolders
            var xNetworkFolders = xDoc.Root.Element(TagNetworkFoldersList).Elements(TagNetworkFolderItem);

            for (int i = 0; i < xNetworkFolders.Count(); i++)
            {
                var net = NetworkFolderSettings.FromXElement(xNetworkFolders.ElementAt(i));
                //Network folder settings
                net.Password = Cyronex.Utils.CryptoUtils.DecryptAes(net.Password);

                xNetworkFolders.ElementAt(i).ReplaceWith(net.ToXElement(TagNetworkFolderItem));
            }




            //SMTP settings
            var xSmtp = xDoc.Root.Element(TagSmtp);
            var smtp = SmtpSettings.FromXElement(xSmtp);
            smtp.Password = Cyronex.Utils.CryptoUtils.DecryptAes(smtp.Password);
            xSmtp.ReplaceWith(smtp.ToXElement());

            return xDoc;
        }
    }
}
