/*
 * Holds a named list with an SQL string, whose rows outside code loads into a DataTable and which
 * is read back as strings or display text. Lock and Unlock bracket a load: Lock claims the list
 * once under a monitor on the instance, the caller fills Table, and Unlock marks it loaded only if
 * Table was set. Data and GetDisplayText read Table. Reset and Clone return a list to the unloaded
 * state so it can be claimed again. AuxiliaryLists finds entries by name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using System.Reflection;

namespace MXreport.UI.TemplateElements
{
    /// <summary>
    /// Represents auxiliary list
    /// </summary>
    [Serializable]
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class AuxiliaryList : ICloneable
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Sql;

        [XmlIgnore]
        public bool IsLoading { get; private set; }

        [XmlIgnore]
        public bool Loaded { get; private set; }

        private List<string> data;

        /// <summary>
        /// return true if lock
        /// </summary>
        public bool Lock()
        {
            lock (this)
            {

                // True only for a list that is neither loading nor loaded, so a second caller gets
                // false until Reset clears both flags.
                var result = !IsLoading && !Loaded;
                if (result)
                {
                    IsLoading = true;
                    Loaded = false;
                }
                return result;
            }
        }

        public void Reset()
        {
            Table = null;
            data = null;
            IsLoading = false;
            Loaded = false;
        }

        public void Unlock()
        {
            lock (this)
            {
                IsLoading = false;
                // If the loader left Table null, Loaded stays false and a later Lock can claim the
                // list again.
                Loaded = Table != null;
            }
        }

        /// <summary>
        /// Loaded data; call Lock() before loading it
        /// </summary>
        [XmlIgnore]
        public DataTable Table { get; set; }

        public List<string> Data
        {
            get
            {
                // Built once from the first column of each row and then cached, so later changes
                // to Table are not seen until Reset clears the cache.
                if (data == null && Table != null)
                {
                    data = new List<string>();
                    foreach (DataRow r in Table.Rows)
                    {
                        data.Add(r[0].ToString());
                    }
                }
                return data;
            }
        }

        public string GetDisplayText(long[] SelectedIds)
        {
            string result = string.Empty;
            if (Table == null || Table.Rows.Count == 0)
                return string.Empty;

            // Shows up to three entries, but only two when there are more than three, leaving room
            // for the suffix. Five ids show two entries and then "... +3 more", while three ids
            // show all three.
            int maxDisplayItemsCount = Math.Min(SelectedIds.Length, 3);
            if (maxDisplayItemsCount == 3 && SelectedIds.Length > 3)
                maxDisplayItemsCount--;
            for (int i = 0; i < maxDisplayItemsCount; i++)
            {
                if (result != string.Empty)
                    result += ",";

                // Rows are matched on a column named id. Each matched row adds every column after
                // the first, each preceded by a space.
                DataRow[] rows = Table.Select(string.Format("id = {0}", SelectedIds[i]));
                if (rows.Length == 1)
                {
                    for (int j = 1; j < Table.Columns.Count; j++)
                    {
                        result += " " + rows[0][j].ToString();
                    }
                }
            }

            if (SelectedIds.Length > maxDisplayItemsCount)
                result += string.Format("... +{0} more", SelectedIds.Length - maxDisplayItemsCount);
            return result;
        }

        public object Clone()
        {
            var result = (AuxiliaryList) MemberwiseClone();
            // Name and Sql carry over, while the loaded table and both flags are cleared, so the
            // copy has to be locked and loaded on its own.
            result.Table = null;
            result.IsLoading = false;
            result.Loaded = false;
            return result;
        }
    }

    [Serializable]
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class AuxiliaryLists : List<AuxiliaryList>
    {
        public AuxiliaryList FindDirectoryByName(string name)
        {
            // Matches names with a case-insensitive ordinal comparison and returns the first hit,
            // or null when nothing matches.
            foreach (AuxiliaryList l in this)
                if (string.Equals(name, l.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return l;
                }
            return null;
        }
    }
}
