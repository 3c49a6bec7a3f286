namespace MXreport.ValueEditors
{
    public abstract class ValueFormatter : IValueFormatter
    {
        public abstract string FormatValuesForDisplay(ValueList values);

        /// <summary>
        /// The default passes the value through unchanged; subclasses override when SQL needs a
        /// different form.
        /// </summary>
        public virtual string FormatValueForSql(string value)
        {
            return value;
        }
    }
}
