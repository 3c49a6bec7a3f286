using System.Linq;
using System.Windows.Forms;
using MXreport.TemplateElements;

namespace MXreport
{
    /// <summary>
    /// Element picking for the template editor and the clause editor.
    /// </summary>
    static class ElementSelectionForm
    {
        /// <summary>
        /// Fills nodes with a node per category of the template's report type (Tag = ElementCategory),
        /// nested under its parent category, holding its elements with every flag of visibility
        /// (Tag = Element). Categories left without elements are not shown.
        /// </summary>
        public static void FillElementTree(TreeNodeCollection nodes, ReportTemplate template, ElementVisibility visibility)
        {
            nodes.Clear();
            var categories = template.ReportType.ElementCategories;
            foreach (ElementCategory category in categories.Where(c => string.IsNullOrEmpty(c.ParentCategory)))
                AddCategory(nodes, category, categories, visibility);
        }

        static void AddCategory(TreeNodeCollection nodes, ElementCategory category, ElementCategoryCollection categories, ElementVisibility visibility)
        {
            var node = new TreeNode(category.Name) { Tag = category };
            foreach (ElementCategory child in categories.Where(c => c.ParentCategory == category.Name))
                AddCategory(node.Nodes, child, categories, visibility);
            foreach (Element e in category.elements.Where(e => (e.Visibility & visibility) == visibility))
                node.Nodes.Add(new TreeNode(e.DisplayName) { Tag = e });
            if (node.Nodes.Count > 0)
                nodes.Add(node);
        }
    }
}
