/*
 * Shows and edits an ICC template's grand total, table and chart settings on one scrolling
 * top-down panel. LoadData fills every control from the template while the loading flag is set, so
 * the change handlers stay quiet; edits made after that call OnChange. SaveData writes the
 * controls back to a template, turning enum descriptions into values and checked subcolumns into
 * chart columns. ExternalChangesHandler does nothing until LoadData has stored a template, and
 * then saves and reloads it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Cyronex.Utils;
using MXreport.TemplateElements;

namespace MXreport.ReportEngines.ICC
{
    /// <summary>
    /// Properties panel of an ICC template: grand total, table, chart page break and the chart
    /// (type, category, series, size, single chart, data columns).
    /// </summary>
    class ICCReportTemplateProperties : ReportTemplateProperties
    {
        readonly CheckBox chkGrandTotal = new CheckBox { Text = "Show grand total", AutoSize = true };
        readonly CheckBox chkTable = new CheckBox { Text = "Show table", AutoSize = true };
        readonly CheckBox chkPageBreak = new CheckBox { Text = "Page break after the chart", AutoSize = true };
        readonly CheckBox chkSingleChart = new CheckBox { Text = "Single chart", AutoSize = true };
        /// <summary>
        /// Each combo is a drop-down list, so only its listed items can be chosen.
        /// </summary>
        readonly ComboBox cbType = NewCombo(), cbCategory = NewCombo(), cbSeries = NewCombo(), cbSize = NewCombo();
        readonly CheckedListBox lbColumns = new CheckedListBox { Width = 250, Height = 120, CheckOnClick = true };
        ICCReportTemplate template;
        /// <summary>
        /// True while LoadData sets the controls, so their events are not reported as user edits.
        /// </summary>
        bool loading;

        public ICCReportTemplateProperties()
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            panel.Controls.AddRange(new Control[] { chkGrandTotal, chkTable, chkPageBreak,
                Caption("Chart type"), cbType, Caption("Category"), cbCategory, Caption("Series"), cbSeries,
                Caption("Size"), cbSize, chkSingleChart, Caption("Data columns"), lbColumns });
            Controls.Add(panel);
            // All four check boxes and all four combos report through Changed, which skips changes
            // made while loading.
            foreach (var c in new[] { chkGrandTotal, chkTable, chkPageBreak, chkSingleChart })
                c.CheckedChanged += Changed;
            foreach (var c in new[] { cbType, cbCategory, cbSeries, cbSize })
                c.SelectedIndexChanged += Changed;
            // ItemCheck fires before the check state changes, so the change is reported afterwards.
            lbColumns.ItemCheck += (s, e) => { if (!loading) BeginInvoke(new Action(OnChange)); };
            // Items are enum descriptions; SaveData maps the selected description back to a value
            // with EnumUtils.FromDescription.
            cbType.Items.AddRange(Enum.GetValues(typeof(ChartType)).Cast<ChartType>().Select(t => t.GetDescription()).ToArray());
            cbSeries.Items.AddRange(Enum.GetValues(typeof(ChartSeries)).Cast<ChartSeries>().Select(t => t.GetDescription()).ToArray());
            cbSize.Items.AddRange(Enum.GetValues(typeof(ChartSize)).Cast<ChartSize>().Select(t => t.GetDescription()).ToArray());
        }

        static ComboBox NewCombo() { return new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 }; }

        static Label Caption(string text) { return new Label { Text = text, AutoSize = true }; }

        void Changed(object sender, EventArgs e)
        {
            if (!loading)
                OnChange();
        }

        public override void LoadData(ReportTemplate t)
        {
            // The cast throws for a template of another type.
            template = (ICCReportTemplate)t;
            var chart = template.ICCChart;
            loading = true;
            try
            {
                chkGrandTotal.Checked = template.ShowGrandTotal;
                chkTable.Checked = template.ShowTable;
                chkPageBreak.Checked = template.ChartPageBreak;
                chkSingleChart.Checked = chart.SingleChart;
                cbType.SelectedItem = chart.Type.GetDescription();
                cbSeries.SelectedItem = chart.MainSeries.GetDescription();
                cbSize.SelectedItem = chart.Size.GetDescription();

                // Categories are the grouped columns; the chart keeps the element name.
                cbCategory.Items.Clear();
                // Items are the ReportColumn objects themselves, shown by DisplayName, so SaveData
                // can read the selection back as a column.
                cbCategory.DisplayMember = "DisplayName";
                foreach (var c in template.GroupedColumns)
                    cbCategory.Items.Add(c);
                cbCategory.SelectedItem = chart.Category;

                // Data columns are the bottom header cells of the extended plain columns.
                lbColumns.Items.Clear();
                // Each cell of an extended column's last header row that has a data column name
                // becomes one item, checked when a chart column has the same alias and matches
                // that cell.
                foreach (var c in template.PlainColumns.Where(c => c.Extender != null))
                    foreach (var cell in c.Extender.HeaderRows.Last().Cells.Where(cell => cell.DataColumnName != null))
                        lbColumns.Items.Add(new Subcolumn(c, cell), chart.Columns.Any(cc => cc.ColumnAlias == c.ColumnAlias && cc.MatchedCell(cell, c.ColumnId)));
            }
            finally
            {
                // Cleared in finally, so an exception while loading still leaves later edits
                // reported.
                loading = false;
            }
        }

        public override void SaveData(ReportTemplate t)
        {
            var it = (ICCReportTemplate)t;
            var chart = it.ICCChart;
            it.ShowGrandTotal = chkGrandTotal.Checked;
            it.ShowTable = chkTable.Checked;
            it.ChartPageBreak = chkPageBreak.Checked;
            chart.SingleChart = chkSingleChart.Checked;
            // A combo with nothing selected leaves the chart's current value.
            if (cbType.SelectedItem != null)
                chart.Type = EnumUtils.FromDescription<ChartType>((string)cbType.SelectedItem);
            if (cbSeries.SelectedItem != null)
                chart.MainSeries = EnumUtils.FromDescription<ChartSeries>((string)cbSeries.SelectedItem);
            if (cbSize.SelectedItem != null)
                chart.Size = EnumUtils.FromDescription<ChartSize>((string)cbSize.SelectedItem);
            // Stores the element name of the chosen grouped column, or null when none is chosen.
            chart.CategoryName = (cbCategory.SelectedItem as ReportColumn)?.Element.Name;
            // Chart columns are rebuilt from the checked items, so unchecked ones are dropped and
            // the order follows the list.
            chart.Columns.Clear();
            foreach (Subcolumn s in lbColumns.CheckedItems)
            {
                string alias, function;
                // Only the function part of the cell's data column name is kept; the alias comes
                // from the report column.
                s.Cell.SplitDataColumnName(out alias, out function);
                chart.Columns.Add(new ICCChartColumn(s.ReportColumn.ColumnAlias, function, s.FullTitle));
            }
        }

        /// <summary>Columns edited elsewhere change the category and data column lists.</summary>
        public override void ExternalChangesHandler(object sender, EventArgs e)
        {
            // Without a stored template there is nothing to save or reload.
            if (template == null)
                return;
            // Saving first keeps the current choices; reloading then rebuilds the category and
            // data column lists from the changed columns, with a subcolumn checked again when its
            // cell still matches a saved chart column.
            SaveData(template);
            LoadData(template);
        }
    }
}
