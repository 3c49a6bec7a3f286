// Stand-in for the FastReport report engine: the MS Chart object. Printed as text: the chart's title
// and one "x: y" line per point of each series.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using FastReport.Data;

namespace FastReport.MSChart
{
    public class MSChartSeries : Base
    {
        readonly List<KeyValuePair<object, object[]>> values = new List<KeyValuePair<object, object[]>>();

        /// <summary>Data expressions (e.g. "[chart.XValue]") giving the points when the chart has a DataSource.</summary>
        public string XValue { get; set; }
        public string YValue1 { get; set; }

        public void ClearValues() => values.Clear();
        public void AddValue(object xValue, params object[] yValues) => values.Add(new KeyValuePair<object, object[]>(xValue, yValues));

        internal IEnumerable<string> Lines => values.Select(v => v.Key + ": " + string.Join(", ", v.Value));
    }

    public class MSChartObject : ReportComponentBase
    {
        DataSourceBase dataSource;

        public Chart Chart { get; } = new Chart();
        public List<MSChartSeries> Series { get; } = new List<MSChartSeries>();
        public DataSourceBase DataSource { get => dataSource ?? Report?.GetDataSource(DataSourceName ?? ""); set => dataSource = value; }
        internal string DataSourceName { get; set; }
        /// <summary>The printed chart as text lines.</summary>
        internal string Text { get; private set; }

        /// <summary>Takes the points from the DataSource (if any) and keeps the chart as it is now as text.</summary>
        internal override void GetData(Report report)
        {
            base.GetData(report);
            if (DataSource != null)
                foreach (MSChartSeries s in Series)
                {
                    s.ClearValues();
                    for (DataSource.Init(); DataSource.HasMoreRows; DataSource.Next())
                        s.AddValue(report.Evaluate(s.XValue, null), report.Evaluate(s.YValue1, null));
                }
            // Mono's Chart leaves Titles null.
            Text = string.Join("\n", (Chart.Titles?.Select(t => t.Text) ?? Enumerable.Empty<string>()).Concat(Series.SelectMany(s => s.Lines)));
        }
    }
}
