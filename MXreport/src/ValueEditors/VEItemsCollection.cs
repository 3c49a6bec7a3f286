/*
 * Copies the first stored string into a TextItemsCollection's Text and reads Text back as one
 * entry; with no values, the control keeps its current text.
 */
namespace MXreport.ValueEditors
{
    /// <summary>
    /// Editor to input collection of items (strings).
    /// </summary>
    internal class VEItemsCollection : VEBase<TextItemsCollection>
    {
        public VEItemsCollection()
        {
        }

        protected override void SetValues()
        {
            if (values.Count > 0)
            {
                control.Text = values[0];
            }
        }

        protected override void RetrieveValues()
        {
            values.Add(control.Text);
        }
    }
}
