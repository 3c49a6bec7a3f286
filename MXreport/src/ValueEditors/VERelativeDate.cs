/*
 * Passes the first stored string to a RelativeDateControl and reads its Value back as one entry;
 * an empty list gives an empty string.
 */
namespace MXreport.ValueEditors
{
    class VERelativeDate : VEBase<RelativeDateControl>
    {
        protected override void SetValues()
        {
            if (values.Count > 0)
            {
                control.Value = values[0];
            }
            else
            {
                control.Value = "";
            }
        }

        protected override void RetrieveValues()
        {
            values.Add(control.Value);
        }
    }
}
