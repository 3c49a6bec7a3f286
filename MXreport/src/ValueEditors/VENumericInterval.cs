/*
 * Both value methods are empty, so nothing is loaded into the control and RetrieveValues adds no
 * entries.
 */
namespace MXreport.ValueEditors
{
    class VENumericInterval : VEBase<System.Windows.Forms.Control>
    {
        public VENumericInterval()
        {
        }
        //-------------------------------------------------------------------------

        protected override void SetValues()
        {
        }

        protected override void RetrieveValues()
        {
        }
        //-------------------------------------------------------------------------
    }
}
