namespace MXreport
{
    using System.Collections.Generic;
    using System.Reflection;
    using System.Xml.Serialization;
    using System.IO;

    [XmlRoot("Templates")]
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ReportTemplateCollection : List<ReportTemplate>
    {
        public void DeserializationComplted()
        {
        }

        /// <summary>
        /// Removes item from the collection and deletes the corresponding file
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public new bool Remove(ReportTemplate item)
        {
            // The file is deleted before the item is removed from the list. If the delete throws,
            // the template stays in the collection.
            File.Delete(item.CurrentPath);
            return base.Remove(item);
        }
    }
}
