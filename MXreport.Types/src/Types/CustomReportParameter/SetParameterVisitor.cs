/*
 * Assigns a textual value to a parameter through the visitor pattern. The caller builds the
 * visitor with the new value and an optional target name, passes it to Parameter.Accept, and reads
 * Success afterwards. A non-empty ParameterName restricts the change to the parameter with that
 * exact Name; a null or empty one lets the visitor act on whatever parameter accepts it. The text
 * is stored as-is for the string-valued parameters and parsed as a database-format date-time for
 * timestamps. Success reflects only the most recent Visit call, so one instance can be reused
 * across parameters.
 */
using Cyronex.Utils;

namespace MXreport.Types.CustomReportParameter
{
    public class SetParameterVisitor: IParameterVisitor
    {
        public string ParameterName { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// The setter is private, so only the Visit methods change it.
        /// </summary>
        public bool Success { get; private set; }

        /// <summary>
        /// Success starts false, so reading it before any visit reports no change.
        /// </summary>
        public SetParameterVisitor(string newValue, string name=null)
        {
            ParameterName = name;
            Value = newValue;
            Success = false;
        }

        // ---------------- IParameterVisitor -------------------------------

        public void Visit(DateSpanParameter dataSpan)
        {
            // Reset first so that a success from an earlier visit does not carry over into this
            // one.
            Success = false;

            if (!string.IsNullOrEmpty(ParameterName) && dataSpan.Name != ParameterName)
            {
                Success = false;
                return;
            }
        }

        public void Visit(TimeSpanParameter timeSpan)
        {
            Success = false;

            if (!string.IsNullOrEmpty(ParameterName) && timeSpan.Name != ParameterName)
            {
                Success = false;
                return;
            }
        }

        public void Visit(TimeStampParameter timeStamp)
        {
            Success = false;

            if (!string.IsNullOrEmpty(ParameterName) && timeStamp.Name != ParameterName)
            {
                return;
            }

            // On a parse failure, the timestamp keeps its previous Value and Success stays false.
            var point = DateTimeUtils.TryParceDateTimeFromDb(Value);

            if (point.HasValue)
            {
                timeStamp.Value = point.Value;
                Success = true;
            }
        }

        public void Visit(StringParameter stringParameter)
        {
            Success = false;

            if (!string.IsNullOrEmpty(ParameterName) && stringParameter.Name != ParameterName)
            {
                return;
            }

            // Null or empty text is accepted here; whether the result is usable is left to
            // IsValid.
            stringParameter.Value = Value;
            Success = true;
        }

        public void Visit(UserListParameter userListParameter)
        {
            Success = false;

            if (!string.IsNullOrEmpty(ParameterName) && userListParameter.Name != ParameterName)
            {
                return;
            }

            // The whole string becomes Value without splitting on '#', and DisplayValue keeps its
            // earlier text.
            userListParameter.Value = Value;
            Success = true;
        }

        public void Visit(ExtensionParameter extensionParameter)
        {
            Success = false;

            if (!string.IsNullOrEmpty(ParameterName) && extensionParameter.Name != ParameterName)
            {
                return;
            }

            extensionParameter.Value = Value;
            Success = true;
        }

        public void Visit(PresencesParameter arg)
        {
            Success = false;

            if (!string.IsNullOrEmpty(ParameterName) && arg.Name != ParameterName)
            {
                return;
            }

            // Same assignment as for user lists and extensions: raw text into Value, label
            // untouched.
            arg.Value = Value;
            Success = true;
        }
        
        public void Visit(PresencesAgtParameter arg)
        {
            Success = false;

            if (!string.IsNullOrEmpty(ParameterName) && arg.Name != ParameterName)
            {
                return;
            }

            arg.Value = Value;
            Success = true;
        }
    }
}
