/*
 * Gathers XML files under a root directory into a list of entries. Each entry holds its path
 * relative to the root, its full text and its UTC creation and last-write times. SaveToFile writes
 * the whole pack to one file through SerializationUtils.SerializeObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Cyronex.Utils;

namespace MXreport.TemplateElements
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class XmlFilePack
    {
        [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
        public class FileDescr
        {
            public FileDescr()
            {}
            public FileDescr(string fullpath, string relativePath)
            {
                RelativePath = relativePath;
                // The file is read whole into XmlContents, and the reader is disposed when the
                // block ends.
                using (TextReader reader = new StreamReader(fullpath))
                {
                    // Modified takes the last write time and Created the creation time.
                    Modified = File.GetLastWriteTimeUtc(fullpath);
                    Created = File.GetCreationTimeUtc(fullpath);
                    XmlContents = reader.ReadToEnd();
                }

            }
            public string RelativePath { get; set; }
            public string XmlContents { get; set; }
            public DateTime Modified { get; set; }
            public DateTime Created { get; set; }
        }

        public List<FileDescr> XmlFiles = new List<FileDescr>();

        public XmlFilePack()
        { }
        public XmlFilePack(string rootPath)
        {
            this.rootPath = rootPath;
        }

        public void AddFile(string file)
        {
            string relPath = file;
            // rootPath comes only from the string constructor; when it is null, StartsWith throws
            // ArgumentNullException. The prefix test is case-sensitive and compares raw text, not
            // path segments.
            if (file.StartsWith(rootPath))
            {
                // Root '/data' and file '/data/r/t.xml' give '/r/t.xml'; a root that ends in a
                // separator drops that leading separator.
                relPath = file.Remove(0, rootPath.Length);
            }
            else
            {
                throw new ApplicationException(string.Format("File {0} is not located into root directory", file));
            }
            XmlFiles.Add(new FileDescr(file, relPath));
        }

        public void SaveToFile(string file)
        {
            SerializationUtils.SerializeObject(this, file);
        }

        string rootPath;
    }
}
