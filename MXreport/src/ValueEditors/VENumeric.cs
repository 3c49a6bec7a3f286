/*
 * Edits one decimal in an up-down box whose Maximum is raised to long.MaxValue. A missing or
 * unparsable first value leaves the box unchanged.
 */
using System.Windows.Forms;
using MXreport.TemplateElements;

namespace MXreport.ValueEditors
{
    class VENumeric : VEBase<System.Windows.Forms.NumericUpDown>
    {
        public VENumeric()
        {
            control.Maximum = long.MaxValue;
        }

        protected override void SetValues()
        {
            decimal num;

            if (values.Count > 0 && decimal.TryParse(values[0], out num))
            {
                control.Value = num;
            }
        }
        //-------------------------------------------------------------------------

        protected override void RetrieveValues()
        {
            // Current-culture formatting here matches the current-culture parse in SetValues.
            values.Add(control.Value.ToString());
        }
    }
}
