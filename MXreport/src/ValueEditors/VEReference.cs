/*
 * Edits a reference as a pair of strings, with values[0] holding comma-separated numeric ids and
 * values[1] the picker control's text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MXreport.ValueEditors
{
    class VEReference : VEBase<ReferencePickerControl>
    {
        protected override void SetValues()
        {
            if(values.Count > 0)
            {
                // Empty tokens are dropped and tokens that fail Int64.TryParse are skipped, so
                // "12,x,,7" selects 12 and 7.
                string[] toks = values[0].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                List<long> vals = new List<long>();
                foreach(string t in toks)
                {
                    long res;
                    if (Int64.TryParse(t, out res))
                        vals.Add(res);
                }
                control.SelectedIds = vals.ToArray();
                // Text is set only when a second entry exists.
                if (values.Count > 1)
                    control.Text = values[1];
            }
        }
        protected override void RetrieveValues()
        {
            // With no selection, the list is cleared so nothing is stored.
            if (control.SelectedIds == null || control.SelectedIds.Length == 0)
            {
                values.Clear();
                return;
            }
            string[] svalues = control.SelectedIds.Select(x => x.ToString()).ToArray();
            // Writes ids and text in the order SetValues reads them; e.g. ids 12 and 7 become
            // "12,7".
            values.Add(String.Join(",", svalues));
            values.Add(control.Text);
        }

    }
}
