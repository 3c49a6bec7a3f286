using System;
using System.Collections.Generic;
using Cyronex.Utils;

namespace MXreport.Types.CustomReportParameter
{
    public class PresencesAgtParameter : Parameter
    {
        public PresencesAgtParameter(string name, string value, string displayValue) : base(name)
        {
            Value = value;
            DisplayValue = displayValue;
        }

        public string Value { get; set; }

        public string DisplayValue { get; set; }

        /// <summary>
        /// Only Value decides validity; a null or empty DisplayValue still passes.
        /// </summary>
        public override Boolean IsValid ()
        {
            return !string.IsNullOrEmpty(Value);
        }

        /// <summary>
        /// Because this call is compiled inside the derived type, Visit(this) binds to the
        /// Visit(PresencesAgtParameter) overload rather than a base-typed one.
        /// </summary>
        public override void Accept(IParameterVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// DisplayValue is left out of this text.
        /// </summary>
        public override string ToString()
        {
            return $"Parameter: [{Name}], Value: [{Value}]";
        }
    }


    /// <summary>
    /// Same rules as PresencesAgtParameter, but a separate type, so the visitor reaches it through
    /// its own Visit overload.
    /// </summary>
    public class PresencesParameter : Parameter
    {
        public PresencesParameter(string name, string value, string displayValue) : base(name)
        {
            Value = value;
            DisplayValue = displayValue;
        }

        public string Value { get; set; }

        public string DisplayValue { get; set; }

        public override Boolean IsValid()
        {
            return !string.IsNullOrEmpty (Value);
        }

        /// <summary>
        /// Binds to Visit(PresencesParameter) for the same reason as in PresencesAgtParameter.
        /// </summary>
        public override void Accept(IParameterVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override string ToString()
        {
            return $"Parameter: [{Name}], Value: [{Value}]";
        }
    }


    public class AccumulateValuesVisitor : IParameterVisitor
    {
        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so visiting the same
        /// parameter twice, or two parameters with the same Name, fails rather than overwriting.
        /// </summary>
        private Dictionary<String, Object> dict = new Dictionary<String, Object>();

        /// <summary>
        /// Hands out the live dictionary, so entries added by later visits appear in a reference
        /// taken earlier.
        /// </summary>
        public Dictionary<String, Object> Parameters
        {
            get { return this.dict; }
        }

        /// <summary>
        /// Adds ten keys; for a span named "Period" they run from "Period.Name" through
        /// "Period.StartDate.Db" to "Period.Interval".
        /// </summary>
        public void Visit(DateSpanParameter dataSpan)
        {
            dict.Add(dataSpan.Name + ".Name", dataSpan.Name);
            dict.Add(dataSpan.Name + ".StartDate", dataSpan.StartDate);
            dict.Add(dataSpan.Name + ".StartDate.Long", DateTimeUtils.ToLongDate(dataSpan.startDate));
            dict.Add(dataSpan.Name + ".StartDate.Short", DateTimeUtils.ToShortDate(dataSpan.startDate));
            dict.Add(dataSpan.Name + ".StartDate.Db", DateTimeUtils.ToDbDate(dataSpan.startDate));
            dict.Add(dataSpan.Name + ".EndDate", dataSpan.EndDate);
            dict.Add(dataSpan.Name + ".EndDate.Long", DateTimeUtils.ToLongDate(dataSpan.EndDate));
            dict.Add(dataSpan.Name + ".EndDate.Short", DateTimeUtils.ToShortDate(dataSpan.EndDate));
            dict.Add(dataSpan.Name + ".EndDate.Db", DateTimeUtils.ToDbDate(dataSpan.EndDate));
            dict.Add(dataSpan.Name + ".Interval", dataSpan.Interval);
        }

        /// <summary>
        /// Adds nine keys, the date-span pattern with times instead of dates and no interval.
        /// </summary>
        public void Visit(TimeSpanParameter timeSpan)
        {
            dict.Add(timeSpan.Name + ".Name", timeSpan.Name);
            dict.Add(timeSpan.Name + ".StartTime", timeSpan.StartTime);
            dict.Add(timeSpan.Name + ".StartTime.Long", DateTimeUtils.ToLongTime(timeSpan.StartTime));
            dict.Add(timeSpan.Name + ".StartTime.Short", DateTimeUtils.ToShortTime(timeSpan.StartTime));
            dict.Add(timeSpan.Name + ".StartTime.Db", DateTimeUtils.ToDbTime(timeSpan.StartTime));
            dict.Add(timeSpan.Name + ".EndTime", timeSpan.EndTime);
            dict.Add(timeSpan.Name + ".EndTime.Long", DateTimeUtils.ToLongTime(timeSpan.EndTime));
            dict.Add(timeSpan.Name + ".EndTime.Short", DateTimeUtils.ToShortTime(timeSpan.EndTime));
            dict.Add(timeSpan.Name + ".EndTime.Db", DateTimeUtils.ToDbTime(timeSpan.EndTime));
        }

        /// <summary>
        /// Adds thirteen keys from the one timestamp, split into date-only, time-only and combined
        /// date-time formats.
        /// </summary>
        public void Visit(TimeStampParameter timeStamp)
        {
            dict.Add(timeStamp.Name + ".Name", timeStamp.Name);
            dict.Add(timeStamp.Name + ".Value", timeStamp.Value);
            dict.Add(timeStamp.Name + ".Value.Date.Long", DateTimeUtils.ToLongDate(timeStamp.Value));
            dict.Add(timeStamp.Name + ".Value.Date.Short", DateTimeUtils.ToShortDate(timeStamp.Value));
            dict.Add(timeStamp.Name + ".Value.Date.Db", DateTimeUtils.ToDbDate(timeStamp.Value));
            dict.Add(timeStamp.Name + ".Value.Time.Long", DateTimeUtils.ToLongTime(timeStamp.Value));
            dict.Add(timeStamp.Name + ".Value.Time.Short", DateTimeUtils.ToShortTime(timeStamp.Value));
            dict.Add(timeStamp.Name + ".Value.Time.Db", DateTimeUtils.ToDbTime(timeStamp.Value));
            dict.Add(timeStamp.Name + ".Value.DateTime.LongLong", DateTimeUtils.ToLongDateLongTime(timeStamp.Value));
            dict.Add(timeStamp.Name + ".Value.DateTime.LongShort", DateTimeUtils.ToLongDateShortTime(timeStamp.Value));
            dict.Add(timeStamp.Name + ".Value.DateTime.ShortLong", DateTimeUtils.ToShortDateLongTime(timeStamp.Value));
            dict.Add(timeStamp.Name + ".Value.DateTime.ShortShort", DateTimeUtils.ToShortDateShortTime(timeStamp.Value));
            dict.Add(timeStamp.Name + ".Value.DateTime.Db", DateTimeUtils.ToDbDateTime(timeStamp.Value));
        }

        public void Visit(StringParameter stringParameter)
        {
            dict.Add(stringParameter.Name + ".Name", stringParameter.Name);
            dict.Add(stringParameter.Name + ".Value", stringParameter.Value);
        }

        public void Visit(UserListParameter userListParameter)
        {
            dict.Add(userListParameter.Name + ".Name", userListParameter.Name);
            // An empty or null list value is stored as the four-character text "null", not as a
            // null reference; for example Value "" gives "Users.Value" = "null".
            dict.Add(userListParameter.Name + ".Value", string.IsNullOrEmpty (userListParameter.Value) ? "null" : userListParameter.Value);
            dict.Add(userListParameter.Name + ".DisplayValue", userListParameter.DisplayValue);
            // Stored as the text "True" or "False", derived from the same emptiness test as the
            // Value entry.
            dict.Add(userListParameter.Name + ".FilterAllowed", string.IsNullOrEmpty(userListParameter.Value) ? "False" : "True");
        }

        public void Visit(ExtensionParameter extensionParameter)
        {
            dict.Add(extensionParameter.Name + ".Name", extensionParameter.Name);
            // Same substitution and FilterAllowed rule as the user list parameter.
            dict.Add(extensionParameter.Name + ".Value", string.IsNullOrEmpty(extensionParameter.Value) ? "null" : extensionParameter.Value);
            dict.Add(extensionParameter.Name + ".DisplayValue", extensionParameter.DisplayValue);
            dict.Add(extensionParameter.Name + ".FilterAllowed", string.IsNullOrEmpty(extensionParameter.Value) ? "False" : "True");
        }

        public void Visit(PresencesParameter arg)
        {
            dict.Add(arg.Name + ".Name", arg.Name);
            // Value is stored as-is, even when empty; the presence parameters get no "null"
            // substitution and no FilterAllowed key.
            dict.Add(arg.Name + ".Value", arg.Value);
            dict.Add(arg.Name + ".DisplayValue", arg.DisplayValue);
        }

        public void Visit(PresencesAgtParameter arg)
        {
            dict.Add(arg.Name + ".Name", arg.Name);
            dict.Add(arg.Name + ".Value", arg.Value);
            dict.Add(arg.Name + ".DisplayValue", arg.DisplayValue);
        }
    }
}
