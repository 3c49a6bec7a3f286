using System;
using System.Windows.Forms;

namespace MXreport
{
    /// <summary>
    /// Base of a report type's own properties panel (ReportTemplate.CreatePropertiesControl): the
    /// editor shows it, loads the template into it, saves it back on Change and forwards its
    /// other changes to ExternalChangesHandler.
    /// </summary>
    public class ReportTemplateProperties : UserControl
    {
        public event EventHandler Change;

        protected void OnChange()
        {
            Change?.Invoke(this, EventArgs.Empty);
        }

        public virtual void LoadData(ReportTemplate template) { }

        public virtual void SaveData(ReportTemplate template) { }

        /// <summary>Changes made elsewhere in the editor; a panel that shows them overrides this.</summary>
        public virtual void ExternalChangesHandler(object sender, EventArgs e) { }
    }
}
