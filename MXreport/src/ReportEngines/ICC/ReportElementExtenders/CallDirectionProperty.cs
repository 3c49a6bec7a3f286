/*
 * Property panel that edits a count column's call directions in a grid. It binds a copy of the
 * extender's list and writes a fresh copy back on save, so grid edits reach the extender only
 * through SaveData.
 */
using MXreport.ReportDataView;
using System.Windows.Forms;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    public partial class CallDirectionProperty : BaseColumnProperty
    {
        public CallDirectionProperty()
        {
            InitializeComponent();

            dgvFunctions.AutoGenerateColumns = false;
            dgvFunctions.RowTemplate.Height = 18;
        }

        ICallDirectionExtender Extender
        {
            get { return ReportColumn.Extender as ICallDirectionExtender; }
        }

        internal override RefreshMethod SaveData()
        {
            Extender.CallDirections = (dgvFunctions.DataSource as CallDirectionItemCollection).Clone();

            return RefreshMethod.ThisColumn;
        }

        internal override void LoadData()
        {
            dgvFunctions.DataSource = Extender.CallDirections.Clone();

            // The grid is sized to show every row: e.g. a header of 20 and three rows of 18 give
            // 20 + 8 + 54 = 82, and the panel then adds the grid's top margin on both sides.
            dgvFunctions.Height = dgvFunctions.ColumnHeadersHeight + 8;
            if (dgvFunctions.Rows.Count > 0)
                dgvFunctions.Height += Extender.CallDirections.Count * dgvFunctions.Rows[0].Height;

            Height = dgvFunctions.Height + dgvFunctions.Top * 2;
        }
    }
}
