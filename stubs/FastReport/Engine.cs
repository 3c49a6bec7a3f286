// Stand-in for the FastReport report engine: the engine that prints a report's pages into
// Report.PreparedPages (rows of text cells), breaking pages by the bands' and rows' heights.
using System.Collections.Generic;
using System.Linq;
using FastReport.Data;
using FastReport.MSChart;
using FastReport.Table;
using FastReport.Utils;

namespace FastReport.Engine
{
    public class ReportEngine
    {
        readonly Report report;
        ReportPage page;
        float curY;
        bool inData;
        int keepRow = -1;

        internal ReportEngine(Report report) { this.report = report; }

        List<PreparedPage> Pages => report.PreparedPages;
        /// <summary>Printable width and height of the page being printed, in report units.</summary>
        public float PageWidth => (page.PaperWidth - page.LeftMargin - page.RightMargin) * Units.Centimeters / 10;
        float PageHeight => (page.PaperHeight - page.TopMargin - page.BottomMargin) * Units.Centimeters / 10;
        float FooterHeight => page.ChildObjects.OfType<PageFooterBand>().Sum(b => b.Height);
        /// <summary>Height left on the current page above the page footer.</summary>
        public float FreeSpace => PageHeight - FooterHeight - curY;

        internal void Run()
        {
            Pages.Clear();
            var subreportPages = report.AllObjects.OfType<SubreportObject>().Select(s => s.ReportPage).ToList();
            foreach (ReportPage p in report.Pages.Where(p => !subreportPages.Contains(p)))
            {
                page = p;
                if (Pages.Count > 0)
                    EndPage();
                BeginPage(true);
                if (p.HasManualBuild)
                    p.OnManualBuild();
                else
                    ShowBands(p);
            }
            EndPage();
            if (Pages.Count > 1 && IsBlankPage(Pages.Last()))
                Pages.RemoveAt(Pages.Count - 1);
            foreach (PreparedRow row in Pages.SelectMany(pg => pg.Rows))
                row.Cells = row.Cells.Select(c => c.Replace(Report.TotalPagesMark, Pages.Count.ToString())).ToArray();
        }

        bool IsBlankPage(PreparedPage p) =>
            !p.Rows.Any(r => !(r.Band is PageHeaderBand || r.Band is PageFooterBand));

        /// <summary>Ends the current page (printing its footer) and starts a new one with the page header, unless the
        /// current page has nothing but its header yet.</summary>
        public void StartNewPage()
        {
            if (IsBlankPage(Pages.Last()))
                return;
            EndPage();
            BeginPage();
        }

        /// <summary>Starts a sheet with the page header; the first sheet of a report page shows its report title first.</summary>
        void BeginPage(bool first = false)
        {
            Pages.Add(new PreparedPage());
            curY = 0;
            if (first)
                foreach (ReportTitleBand band in page.ChildObjects.OfType<ReportTitleBand>())
                    ShowBand(band);
            foreach (PageHeaderBand band in page.ChildObjects.OfType<PageHeaderBand>())
                ShowBand(band);
        }

        void EndPage()
        {
            foreach (PageFooterBand band in page.ChildObjects.OfType<PageFooterBand>())
                ShowBand(band);
        }

        /// <summary>Bands shown between StartKeep and EndKeep move to a new page together if they do not fit.</summary>
        public void StartKeep() => keepRow = Pages.Last().Rows.Count;
        public void EndKeep() => keepRow = -1;

        void ShowBands(ReportPage p)
        {
            foreach (BandBase band in p.ChildObjects.OfType<BandBase>().Where(b => !(b is PageHeaderBand || b is PageFooterBand || (b is ReportTitleBand && p == page))))
                if (band is DataBand data)
                    RunDataBand(data);
                else if (band is GroupHeaderBand group)
                    RunGroup(group);
                else
                    ShowBand(band);
        }

        /// <summary>Shows the band once per row of its data source (none for no rows, once without a source), each row
        /// followed by its nested bands.</summary>
        void RunDataBand(DataBand band)
        {
            DataSourceBase ds = band.DataSource;
            ds?.Init();
            while (ds == null || ds.HasMoreRows)
            {
                ShowBand(band);
                foreach (DataBand detail in band.Bands.OfType<DataBand>())
                    RunDataBand(detail);
                if (ds == null)
                    break;
                ds.Next();
            }
        }

        void RunGroup(GroupHeaderBand group)
        {
            DataBand data = group.ChildObjects.OfType<DataBand>().First();
            DataSourceBase ds = data.DataSource;
            string last = null;
            for (ds.Init(); ds.HasMoreRows; ds.Next())
            {
                string value = report.Evaluate(group.Condition, null);
                if (value != last)
                    ShowBand(group);
                last = value;
                ShowBand(data);
            }
        }

        /// <summary>Prints the band's objects with the current data: its text objects as one row (left to right), then
        /// each table's rows, chart and subreport in order of their Top.</summary>
        public void ShowBand(BandBase band)
        {
            band.OnBeforePrint();
            if (!band.Visible)
                return;
            bool wasInData = inData;
            inData = !(band is PageHeaderBand || band is PageFooterBand) && (inData || band is DataBand || band is GroupHeaderBand);
            var texts = new List<ReportComponentBase>();
            foreach (ReportComponentBase obj in band.ChildObjects.OfType<ReportComponentBase>().Where(o => o.Visible && !(o is BandBase)).OrderBy(o => o.Top))
                if (obj is TableObject table)
                    ShowTable(table.Build());
                else if (obj is SubreportObject sub)
                    ShowBands(sub.ReportPage);
                else
                {
                    obj.OnBeforePrint();
                    ReportComponentBase copy = (ReportComponentBase)obj.Clone();
                    copy.GetData(report);
                    if (copy is MSChartObject chart)
                        AddRow(new[] { chart.Text }, obj.Height, band);
                    else if (copy is TextObjectBase)
                        texts.Add(copy);
                }
            if (texts.Count > 0)
                AddRow(texts.OrderBy(t => t.Left).Select(t => ((TextObjectBase)t).Text).ToArray(), band.Height, band);
            inData = wasInData;
        }

        /// <summary>Prints a result table: rows of height 0 are hidden, as are columns of width 0; a cell spanning
        /// several columns/rows prints in its first visible column and blanks the cells it covers. The first
        /// FixedRows rows are printed again on each new page the table runs onto.</summary>
        void ShowTable(TableResult table)
        {
            var covered = new HashSet<long>();
            var header = new List<PreparedRow>();
            bool[] visible = table.Columns.Select(c => c.Width > 0).ToArray();
            for (int r = 0; r < table.RowCount; r++)
            {
                TableRow row = table.Rows[r];
                var cells = new string[table.ColumnCount];
                for (int c = 0; c < table.ColumnCount && c < row.ChildObjects.Count; c++)
                {
                    TableCell cell = row[c];
                    if (covered.Contains((long)r << 32 | c))
                        continue;
                    for (int rr = r; rr < r + cell.RowSpan; rr++)
                        for (int cc = c; cc < c + cell.ColSpan; cc++)
                            covered.Add((long)rr << 32 | cc);
                    int target = Enumerable.Range(c, cell.ColSpan).Where(i => i < visible.Length && visible[i]).DefaultIfEmpty(-1).First();
                    if (target >= 0)
                        cells[target] = string.Join("\n", new[] { cell.Text }.Concat(cell.ChildObjects.OfType<MSChartObject>().Select(ch => ch.Text)).Where(s => !string.IsNullOrEmpty(s)));
                }
                if (row.Height > 0)
                {
                    if (r >= table.FixedRows && header.Count > 0 && curY > 0 && row.Height > FreeSpace)
                    {
                        StartNewPage();
                        header.ForEach(h => AddRow(h.Cells, h.Height, null));
                    }
                    AddRow(cells.Where((s, i) => visible[i]).Select(s => s ?? "").ToArray(), row.Height, null);
                    if (r < table.FixedRows)
                        header.Add(Pages.Last().Rows.Last());
                }
                if (row.PageBreak)
                    StartNewPage();
            }
        }

        void AddRow(string[] cells, float height, BandBase band)
        {
            bool fixedBand = band is PageHeaderBand || band is PageFooterBand;
            if (!fixedBand && curY > 0 && height > FreeSpace)
            {
                List<PreparedRow> kept = keepRow > 0 ? Pages.Last().Rows.Skip(keepRow).ToList() : new List<PreparedRow>();
                Pages.Last().Rows.RemoveRange(Pages.Last().Rows.Count - kept.Count, kept.Count);
                StartNewPage();
                if (keepRow >= 0)
                    keepRow = Pages.Last().Rows.Count;
                foreach (PreparedRow row in kept)
                    Pages.Last().Rows.Add(row);
                curY += kept.Sum(k => k.Height);
            }
            Pages.Last().Rows.Add(new PreparedRow { Cells = cells, IsData = inData, Height = height, Band = band });
            curY += height;
        }
    }
}
