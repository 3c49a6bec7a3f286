/*
 * Passes the first stored string to a DaysOfWeekSelector and reads its Value back as one entry;
 * extra entries are ignored, and an empty list gives an empty string.
 */
namespace MXreport.ValueEditors
{
    /// <summary>
    /// Value's editor to manager days of week.
    /// </summary>
    internal class VEDaysOfWeek : VEBase<DaysOfWeekSelector>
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
