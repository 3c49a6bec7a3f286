/*
 * Property-grid helpers for report columns. One converter offers a fixed list of a column's call
 * summary function names, another shows the footer function collection as its string form, and a
 * drop-down editor toggles those functions with check boxes. The list and the editor read the
 * column or collection from the grid's context. When it is missing, they fall back to an empty
 * list or return the value unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Cyronex.Utils;
using MXreport.TemplateElements;

namespace MXreport.Controls
{
    /// <summary>
    /// Drop-down list of a column's call summary functions (ReportColumn.CSFDisplayName): the
    /// descriptions of the functions its element supports.
    /// </summary>
    public class DropDownBoxConvertor : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }

        /// <summary>
        /// Exclusive values make the grid offer a drop-down list only, so the user cannot type a
        /// name outside the supported functions.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) { return true; }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var column = context?.Instance as ReportColumn;
            // Context or Instance can be null, and Instance is an array when several objects are
            // selected; both cases give an empty list rather than an exception.
            return new StandardValuesCollection(column == null ? new string[0] :
                column.Element.SupportedCSFCollection().ToList().Select(f => EnumUtils.GetDescription(f)).ToArray());
        }
    }

    /// <summary>Shows a column's footer functions as the list of the checked ones.</summary>
    public class FooterCollectionConvertor : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The text comes from the collection's own ToString; a null value gives an empty
            // string.
            return destinationType == typeof(string) ? Convert.ToString(value) : base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>Drop-down of check boxes that turns a column's footer functions on and off.</summary>
    public class AggregateEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) { return UITypeEditorEditStyle.DropDown; }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var functions = value as AggregateFunctionCollection;
            var service = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (functions == null || service == null)
                return value;
            // Items are added in collection order, so list index i matches functions[i] when the
            // checks are read back.
            using (var list = new CheckedListBox { CheckOnClick = true, BorderStyle = BorderStyle.None })
            {
                foreach (var f in functions)
                    list.Items.Add(f, f.Checked);
                // DropDownControl blocks until the drop-down closes, so the loop below reads the
                // final check states.
                service.DropDownControl(list);
                for (int i = 0; i < functions.Count; i++)
                    functions[i].Checked = list.GetItemChecked(i);
            }
            // The same instance is returned; the edit was made on its items in place.
            return value;
        }
    }
}
