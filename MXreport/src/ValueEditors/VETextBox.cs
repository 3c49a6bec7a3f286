/*
 * Edits one free-text value in a combo box. The first stored string sets Text, and Text is read
 * back as a single entry.
 */
namespace MXreport.ValueEditors
{
    class VETextBox : VEBase<System.Windows.Forms.ComboBox>
    {
        public VETextBox()
        {
            // Suggestions come only from the combo's own Items, so an empty Items list offers
            // none.
            control.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            control.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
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
