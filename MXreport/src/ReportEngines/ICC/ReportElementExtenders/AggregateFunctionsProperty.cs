/*
 * Column property panel that edits the extender's aggregate functions in a grid. LoadData binds a
 * copy of the extender's collection, so grid edits stay local until SaveData writes a further copy
 * back.
 */
using System.Windows.Forms;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    public partial class AggregateFunctionsProperty : MXreport.ReportDataView.BaseColumnProperty
    {
        public AggregateFunctionsProperty()
        {
            InitializeComponent();
            // Only the three designer columns are shown, each bound through its DataPropertyName.
            dgvFunctions.AutoGenerateColumns = false;
            dgvFunctions.RowTemplate.Height = 18;
        }

        IAggregateFunctionExtender Extender
        {
            get { return this.ReportColumn.Extender as IAggregateFunctionExtender; }
        }

        internal override MXreport.ReportDataView.RefreshMethod SaveData()
        {
            Extender.Functions = (dgvFunctions.DataSource as AggregateFunctionItemCollection).Clone();
            return MXreport.ReportDataView.RefreshMethod.ThisColumn;
        }

        internal override void LoadData()
        {
            dgvFunctions.DataSource = Extender.Functions.Clone();
            // The grid is sized to fit its rows. With a 21-pixel header and three 18-pixel rows,
            // the height is 21+8+54=83, and the control adds the grid's top offset above and below
            // it.
            dgvFunctions.Height = dgvFunctions.ColumnHeadersHeight + 8;
            if (dgvFunctions.Rows.Count > 0)
            {
                dgvFunctions.Height += Extender.Functions.Count * dgvFunctions.Rows[0].Height;
            }
            this.Height = dgvFunctions.Height + dgvFunctions.Top * 2;
        }
    }
}
