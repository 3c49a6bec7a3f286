/*
 * Wraps a single free-text value. It counts as valid only when the text is non-null and non-empty,
 * and Accept dispatches to the visitor's string overload.
 */
using System;

namespace MXreport.Types.CustomReportParameter
{
    public class StringParameter: Parameter
    {
        public StringParameter(string name, string value)
            : base(name)
        {
            Value = value;
        }

        public string Value { get; set; }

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
            // A null Value prints as nothing inside the brackets.
            return "Parameter: [" + Name + "], Value: [" + Value + "]";
        }
    }
}
