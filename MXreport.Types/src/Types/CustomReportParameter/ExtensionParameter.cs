/*
 * Carries an extension selection as a raw Value plus a DisplayValue label. Only Value decides
 * validity, and Accept hands the object to the matching visitor overload.
 */
using System;

namespace MXreport.Types.CustomReportParameter
{
    public class ExtensionParameter : Parameter
    {
        public ExtensionParameter(string name, string value, string displayValue) :
            base(name)
        {
            Value = value;
            DisplayValue = displayValue;
        }

        public string Value { get; set; }

        public string DisplayValue { get; set; }

        public override bool IsValid()
        {
            // A null or empty Value is invalid even when DisplayValue is set.
            return !String.IsNullOrEmpty(Value);
        }

        public override void Accept(IParameterVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override string ToString()
        {
            return string.Format("Parameter: [{0}], DisplayValue: [{1}] Value: [{2}]", Name, DisplayValue, Value);
        }
    }
}
