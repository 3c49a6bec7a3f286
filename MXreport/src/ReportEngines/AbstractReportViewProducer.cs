/*
 * Two abstract bases hold steps shared by report engine producers, and both reach the data set,
 * template and FastReport report through the Engine property, which must be set before other
 * members are used. The report view producer fills placeholders in the title label, applies the
 * template's paper, orientation and margins to every page, and sets the page number, print date
 * and report name objects. Its handler for a table result's bounds calculation narrows the widest
 * columns until the table fits the page width. The data view producer rebuilds a tree view inside
 * one begin/end update: it clears the view, lets a subclass add columns, then lets it add the
 * data.
 */
using System;
using System.Linq;
using FastReport;

using FastReport.Utils;
using FastReport.Table;
using System.Data;
using Cyronex.Utils;
using Cyronex.FRUtils;
using MXreport.TemplateElements;
using MXreport.ReportEngines;

namespace MXreport.ReportEngines
{
	internal abstract class AbstractReportViewProducer : IReportViewProducer
	{
		#region IReportViewProducer Members

        public IReportEngine Engine { get; set; }

        /// <summary>
        /// These read through Engine on every access, so nothing is cached, and a null Engine makes
        /// them throw NullReferenceException.
        /// </summary>
        protected System.Data.DataSet DataSet { get { return Engine.DataSet; } }
        protected ReportTemplate Template { get { return Engine.Template; } }
        protected FastReport.Report Report { get { return Engine.Report; } }

		public abstract bool CreateReportTemplate();
        
        /// <summary>
        /// Replaces every occurrence of "#" followed by param, so "Run by #user" becomes "Run by "
        /// plus the user name; the same string is passed by ref so substitutions chain.
        /// </summary>
        private void SetReportVariable(String param, String value, ref String str)
        {
            str = str.Replace("#" + param, value);
        }

        protected virtual void SetReportTitle()
        {
            TextObject lblTitle = (TextObject)Report.FindObjectRecursively("lblReportTitle");
            // When no object has that name, the title is left as it is.
            if (lblTitle != null)
            {
                // A null title is treated as empty, so the substitutions run on an empty string
                // and the label is cleared.
                string textTitle = Template.Title == null ? string.Empty : Template.Title;
                SetReportVariable("period", Template.GetGlobalDateSpan(), ref textTitle);
                SetReportVariable("name", Template.Name, ref textTitle);
                SetReportVariable("user", Environment.UserName, ref textTitle);
                // The time placeholder takes the current time in the time zone from the
                // application settings, turned into text by its default ToString.
                SetReportVariable("time", DateTimeUtils.Now(GD.Instance.AppSettings.TimeZoneWin).ToString(), ref textTitle);
                lblTitle.Text = textTitle;
            }
        }

        /// <summary>
        /// Gives the layout's pages the template's orientation, paper and margins (hundredths of an
        /// inch, pages take millimetres) and shows the page number, print date and report name
        /// objects as the template asks.
        /// </summary>
        protected void AdjustCommonReportSettings()
        {
            // One hundredth of an inch is 0.254 mm, so a paper width of 850 becomes 215.9 mm.
            const float mmPerHundredthInch = 0.254f;
            System.Drawing.Printing.PaperSize paper;
            try
            {
                paper = Template.PaperSize;
            }
            catch (System.Drawing.Printing.InvalidPrinterException)
            {
                // No printer is installed to give the default paper: the layout's paper stays.
                paper = null;
            }
            foreach (ReportPage page in Report.Pages)
            {
                // The paper is set upright, then turned.
                page.Landscape = false;
                // With no paper found the page keeps its own paper size, but orientation and
                // margins are still applied.
                if (paper != null)
                {
                    page.PaperWidth = paper.Width * mmPerHundredthInch;
                    page.PaperHeight = paper.Height * mmPerHundredthInch;
                }
                page.Landscape = Template.PageOrientation == PageOrientation.Landscape;
                // Margins use the same factor: a template margin of 50 gives 12.7 mm.
                page.LeftMargin = Template.Margins.Left * mmPerHundredthInch;
                page.RightMargin = Template.Margins.Right * mmPerHundredthInch;
                page.TopMargin = Template.Margins.Top * mmPerHundredthInch;
                page.BottomMargin = Template.Margins.Bottom * mmPerHundredthInch;
            }
            // Each object is looked up by name and changed only when it exists and is a
            // TextObject; otherwise it is skipped.
            if (Report.FindObject("txtPageNumber") is TextObject pageNumber)
                pageNumber.Visible = Template.ShowPageNumbers;
            if (Report.FindObject("txtPrintDate") is TextObject printDate)
                printDate.Visible = Template.ShowPrintDate;
            if (Report.FindObject("txtReportName") is TextObject reportName)
            {
                reportName.Text = Template.Name;
                reportName.Visible = Template.ShowReportName;
            }
        }

        /// <summary>
        /// Copies the table's column widths, shrinks them to fit the printable page width of the
        /// report engine, and writes back only the widths that changed.
        /// </summary>
        protected void ResultTable_AfterCalcBounds(object sender, EventArgs e)
        {
            TableResult table = sender as TableResult;

            double pageWidth = Report.Engine.PageWidth;
            double[] tmpColumnWidths = new double[table.ColumnCount];
            for (int i = 0; i < table.ColumnCount; ++i)
            {
                tmpColumnWidths[i] = table.Columns[i].Width;
            }

            AdjustColumnWidths(tmpColumnWidths, table.ColumnCount, pageWidth);

            for (int i = 0; i < table.ColumnCount; ++i)
            {
                // Columns within 0.01 of their old width are left alone; changed ones get AutoSize
                // off so the assigned width is kept rather than recomputed from content.
                if (Math.Abs(table.Columns[i].Width - tmpColumnWidths[i]) > 0.01F)
                {
                    table.Columns[i].AutoSize = false;
                    table.Columns[i].Width = (float)tmpColumnWidths[i];
                }
            }

            // Row heights are recalculated because column widths may have changed.
            table.CalcHeight();
        }

        /// <summary>
        /// Sums the first columnCount widths; a count of zero gives 0.
        /// </summary>
        double getTableWidth(double[] columnWidths, int columnCount)
        {
            double tblWidth = 0;
            for (int i = 0; i < columnCount; ++i)
            {
                tblWidth += columnWidths[i];
            }
            return tblWidth;
        }

        /// <summary>
        /// Returns the index of the first column holding the largest width, or -1 when no width is
        /// above zero, which includes a columnCount of zero.
        /// </summary>
        int getWidestColumnIndex(double[] columnWidths, int columnCount)
        {
            int idxWidest = -1;
            double dWidestValue = 0;
            for (int i = 0; i < columnCount; ++i)
            {
                if (columnWidths[i] > dWidestValue)
                {
                    dWidestValue = columnWidths[i];
                    idxWidest = i;
                }
            }
            return idxWidest;
        }

        /// <summary>
        /// Narrows the widest column repeatedly, in place, until the widths fit pageWidth. Example:
        /// widths 100, 60, 40 on a page of 150 overflow by 50; the widest loses min(45, 50.01) =
        /// 45, totalling 155; then the 60 column loses min(27, 5.01) = 5.01, leaving 149.99 and
        /// ending the loop.
        /// </summary>
        void AdjustColumnWidths(double[] columnWidths, int columnCount, double pageWidth)
        {
            while (getTableWidth(columnWidths, columnCount) > pageWidth)
            {
                int idxMax = getWidestColumnIndex(columnWidths, columnCount);
                // If every width is zero or less nothing can be narrowed, so the loop stops even
                // when the table is still too wide.
                if (idxMax == -1)
                    break;

                const double SIGNIFICANT_DELTA = 0.45F;    // never remove bulk clumn width more than 50% at a time
                double oldWidth = columnWidths[idxMax];

                double delta = oldWidth * SIGNIFICANT_DELTA;
                // The cut is capped at the overflow plus 0.01, so the last step lands just under
                // pageWidth rather than on it.
                columnWidths[idxMax] -= Math.Min(delta, getTableWidth(columnWidths, columnCount) - pageWidth + 0.01F);
            }
        }

		#endregion
	}

    /// <summary>
    /// Base for producers that show report data in a tree view, reading the data set and template
    /// through Engine.
    /// </summary>
    internal abstract class AbstractDataViewProducer : IDataViewProducer
    {
        #region IDataViewProducer Members

        public IReportEngine Engine { get; set; }

        public System.Data.DataSet DataSet { get { return Engine.DataSet; } }
        public ReportTemplate Template { get { return Engine.Template; } }

        protected abstract void FillTreeViewData(Cyronex.UI.Tree.TreeViewAdv treeView);
        /// <summary>
        /// EndUpdate runs in finally, so the view is released even if column creation or data
        /// filling throws; true is returned whenever no exception escapes.
        /// </summary>
        public virtual bool FillTreeView(Cyronex.UI.Tree.TreeViewAdv dataView)
        {
            dataView.BeginUpdate();
            try
            {
                dataView.Columns.Clear();
                dataView.NodeControls.Clear();
                CreateTreeViewColumns(dataView);

                // Data is filled only after the columns and their node controls exist.
                this.FillTreeViewData(dataView);
            }
            finally
            {
                dataView.EndUpdate();
            }
            return true;
        }

        /// <summary>
        /// method creates column with data-specific control inside for displaying and editing column' data.
        /// Inherited engines, if overriden, must call this method with corresponding ColumnHelper'inherited class.
        /// </summary>
        protected Cyronex.UI.Tree.TreeColumn InsertColumn<TColumnHelper>(int index, ReportColumn reportColumn, Cyronex.UI.Tree.TreeViewAdv treeView)
            where TColumnHelper : MXreport.ReportDataView.ColumnHelper, new()
        {
            // Builds one tree column headed by the display name; a new helper of the given type,
            // linked to the view, the column and the report column, is kept in the column's Tag.
            Cyronex.UI.Tree.TreeColumn column = new Cyronex.UI.Tree.TreeColumn();
            column.Header = reportColumn.DisplayName;

            MXreport.ReportDataView.ColumnHelper columnHelper = new TColumnHelper();
            columnHelper.TreeView = treeView;
            columnHelper.TreeColumn = column;
            columnHelper.ReportColumn = reportColumn;
            column.Tag = columnHelper;     // set column helper class

            // Header rows are created only when the report column has an extender.
            if (reportColumn.Extender != null)
                reportColumn.Extender.CreateHeaderRows();      // create header text rows

            // An index of -1 appends the column; any other value inserts it at that position.
            if (index == -1)
                treeView.Columns.Add(column);
            else
                treeView.Columns.Insert(index, column);

            // Each column gets its own display control for the report column, attached through
            // ParentColumn and added to the view's node controls, with images turned off.
            MXreport.ReportDataView.NodeDisplayControl control = new MXreport.ReportDataView.NodeDisplayControl(reportColumn);
            control.ShowImage = false;
            control.ParentColumn = column;
            treeView.NodeControls.Add(control);
            
            // Once in place, the column is sized to fit its header and content.
            treeView.AutoSizeColumn(column, Cyronex.UI.Tree.ColumnAutoResizeStyle.HeaderContent);

            return column;
        }

        /// <summary>
        /// Non-generic entry point that subclasses implement, choosing the helper type.
        /// </summary>
        public abstract Cyronex.UI.Tree.TreeColumn InsertColumn(int index, ReportColumn c, Cyronex.UI.Tree.TreeViewAdv treeView);

        /// <summary>
        /// This method is to be called after cleaning columns in main thread
        /// </summary>
        public abstract void CreateTreeViewColumns(Cyronex.UI.Tree.TreeViewAdv treeView);
        #endregion
    }
}
