/*
 * Edits a numeric call id. The first stored string is parsed as a long; a missing or unparsable
 * value becomes 0, which Validate then rejects.
 */
namespace MXreport.ValueEditors
{
    /// <summary>
    /// Editor to help user input Global Call Id.
    /// </summary>
    class VEGlobalCallId : VEBase<GCIDEditorControl>
    {
        protected override void SetValues()
        {
            long res;

            // get saved value
            if (values.Count > 0 && long.TryParse(values[0], out res))
            {
                control.GlobalCallId = res;
            }
            else
            {
                control.GlobalCallId = 0;
            }
        }

        protected override void RetrieveValues()
        {
            values.Add(control.GlobalCallId.ToString());
        }

        public override bool Validate(out string message)
        {
            bool res = base.Validate(out message);

            // &= keeps a base failure even when the id is nonzero.
            res &= control.GlobalCallId != 0;

            // The local message is used only when the base left none, so the base text wins.
            if (!res && string.IsNullOrEmpty(message))
            {
                message = "Global Call Id is invalid.";
            }

            return res;
        }
    }
}
