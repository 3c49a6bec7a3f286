/*
 * Carries a user-list selection as a raw Value, a DisplayValue label and the AuxiliaryList it was
 * chosen from. An empty Value is labelled "All Users", yet IsValid reports it as invalid.
 */
using System;
using MXreport.UI.TemplateElements;

namespace MXreport.Types.CustomReportParameter
{
    public class UserListParameter : Parameter
    {
        public UserListParameter(string name, string value, string displayValue, AuxiliaryList auxiliaryList)
            : base(name)
        {
            AuxiliaryList = auxiliaryList;
            Value = value;
            // Only the constructor applies this label rule; later assignments to Value or
            // DisplayValue do not update the label.
            DisplayValue = String.IsNullOrEmpty(value) ? "All Users" : displayValue;
        }

        public string Value { get; set; }

        public string DisplayValue { get; set; }

        public override bool IsValid()
        {
            return !String.IsNullOrEmpty(Value);
        }

        public override void Accept(IParameterVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override string ToString()
        {
            return "Parameter: [" + Name + "], Value: [" + Value + "]";
        }
    }
}
