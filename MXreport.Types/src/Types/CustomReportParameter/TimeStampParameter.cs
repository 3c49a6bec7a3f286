/*
 * Holds one point in time, date and time together, as given to the constructor or setter. It is
 * always valid and dispatches to the visitor's timestamp overload.
 */
using System;

namespace MXreport.Types.CustomReportParameter
{
    public class TimeStampParameter : Parameter
    {
        public DateTime Value { get; set; }

        public TimeStampParameter(string name, DateTime timePoint) :
            base(name)
        {
            Value = timePoint;
        }

        public override bool IsValid()
        {
            return true;
        }

        public override void Accept(IParameterVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override string ToString()
        {
            // Uses DateTime.ToString, so the text follows the current culture.
            return "Parameter: [" + Name + "], Value: [" + Value.ToString()+ "]";
        }
    }
}
