/*
 * Turns a grouped statistics data set into a FastReport report: a nested table with one template
 * row per grouping level, and optionally one chart per group. CreateReportTemplate loads the
 * icc.frx template and registers the data. It builds a table band whose cells hold "[icc.column]"
 * expressions, and a chart band fed by a derived "chartDetail" table. Printing is driven entirely
 * by ManualBuild handlers. The page handler shows the table band, then walks the chart data group
 * by group. The table handler prints one template row per source row, picked by its SYS_LEVEL. The
 * chart table handler fills the single prototype chart and prints it once per chart.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;
using FastReport;
using FastReport.Data;
using FastReport.Table;
using FastReport.MSChart;
using FastReport.Utils;
using MXreport.InternalClasses;
using MXreport.ReportDataView;
using MXreport.TemplateElements;
using Cyronex.FRUtils;
using Cyronex.UI.Helpers;
using Cyronex.Utils;
using Cyronex.Utils.DbUtils;
using ZLogger = Cyronex.Utils.Logger.Logger;
using MXreport.Types;
using System.Windows.Forms;
using System.Linq;
using System.Data;

namespace MXreport.ReportEngines.ICC
{
  internal class ICCReportViewProducer : AbstractReportViewProducer
  {
    /// <summary>
    /// Height in centimetres. It is multiplied by Units.Centimeters for the chart detail band and
    /// also passed to the table's trailing padding row.
    /// </summary>
    const float PADDING_ROW_HEIGHT = 0.1f;

    /// <summary>
    /// Keeps the extreme numeric value seen so far together with the object it came from. val
    /// starts as NaN when nothing has been taken yet.
    /// </summary>
    private struct ObjectValue
    {
      internal object obj;
      internal double val;

      internal ObjectValue(object obj, double val)
      {
        this.obj = obj;
        this.val = val;
      }

      /// <summary>
      /// Takes o when it converts to a number and either nothing is held yet (val is NaN) or it is
      /// larger. Example: NaN then 5 gives 5, then 3 keeps 5, then null keeps 5.
      /// </summary>
      internal void CheckMax(object o)
      {
        double v = ObjectToDouble(o);
        if (!double.IsNaN(v) && (!double.IsNaN(val) && v > val || double.IsNaN(val)))
        {
          val = v;
          obj = o;
        }
      }

      /// <summary>
      /// Mirror of CheckMax. A non-numeric o never replaces the current value, and the first
      /// numeric one always does.
      /// </summary>
      internal void CheckMin(object o)
      {
        double v = ObjectToDouble(o);
        if (!double.IsNaN(v) && (!double.IsNaN(val) && v < val || double.IsNaN(val)))
        {
          val = v;
          obj = o;
        }
      }

      /// <summary>
      /// Matches the exact runtime type only, so decimal, byte, ushort or a numeric string all come
      /// back as NaN. That is why callers convert decimal themselves before using it.
      /// </summary>
      static internal double ObjectToDouble(object o)
      {
        double val = double.NaN;
        if (o == null || o is System.DBNull)
          return val;
        if (o.GetType() == typeof(float))
          val = (float)o;
        else if (o.GetType() == typeof(double))
          val = (double)o;
        else if (o.GetType() == typeof(int))
          val = (int)o;
        else if (o.GetType() == typeof(short))
          val = (short)o;
        else if (o.GetType() == typeof(long))
          val = (long)o;
        else if (o.GetType() == typeof(uint))
          val = (uint)o;
        else if (o.GetType() == typeof(ulong))
          val = (ulong)o;
        return val;
      }
    }

    /// <summary>
    /// Created in GenerateReport for the table. CreateTableCell and the print handlers depend on
    /// it, so it must exist before any cell is built.
    /// </summary>
    private MXreport.InternalClasses.FastReportTableHelper FastReportHelper;
    private TableObject table;
    /// <summary>
    /// Band holding the statistics table. ReportPage_ManualBuild shows it only when the template
    /// asks for the table.
    /// </summary>
    private BandBase tableBand;

    //**************************************************************************
    // PROPERTIES
    //**************************************************************************
    private ReportPage ReportPage
    {
      // All bands are built on and printed to the template's first page.
      get { return Report.Pages[0] as ReportPage; }
    }

    //**************************************************************************
    // PUBLIC METHODS
    //**************************************************************************

    public override bool CreateReportTemplate()
    {
      // Load template
      string TemplPath = GlobalConstants.InternalDataPath + "icc.frx";

      ZLogger.Info("Loading FR template: " + TemplPath + " ...");
      // The template file supplies page settings and the named styles that cells and captions look
      // up later.
      Report.Load(TemplPath);
      ZLogger.Info("Registring data");
      // The data must be registered before bands bind to "icc"; GenerateCharts registers the set
      // again after adding the chart table.
      Report.RegisterData(DataSet);
      ZLogger.Info("Data Registred");

      SetReportTitle();

      ZLogger.Info("Adjusting common report settings...");
      AdjustCommonReportSettings();
      // Create report pages

      ReportPage.ManualBuild += ReportPage_ManualBuild;

      ZLogger.Info("Generating report...");
      GenerateReport(FRUtils.NewDataBand(Report, ReportPage, "ReportDataBand"));
      ZLogger.Info("Report was generated successfully");

      // The chart band is built only when charts are on and their settings check out. The page
      // handler repeats the same test and prints a warning band when the check fails.
      if (ICCTemplate.ShowChart && ICCTemplate.VerifyChartSettings())
      {
        ZLogger.Info("Generating charts...");
        GenerateCharts(FRUtils.NewDataBand(Report, ReportPage, "ReportChartBand"));
        ZLogger.Info("Charts was generated successfully");
      }
      // Writes the finished template next to the log so the generated layout can be inspected.
      Report.Save(ZLogger.LogPath + "icc.frx");
      return true;
    }

    //**************************************************************************
    // REPORT TABLE METHODS
    //**************************************************************************

    private int GetHeaderRowCount()
    {
      // At least one header row is always produced, even with no extended columns.
      int headerRowCount = 1;

      // Выбираем заголовки для колонок типа subreport ("Span Titles")
      int[] countRows = Template.PlainColumns.Where(c => c.Extender != null).Select(c => c.Extender.HeaderRows.Count).ToArray();
      // Если есть такие колонки выбираем максимальное количество заголовков (если оно больше 1)
      if (countRows.Length > 0)
        headerRowCount = Arith.Max(countRows.Max(), headerRowCount);

      return headerRowCount;
    }

    private TableColumn AddTableColumn(TableObject table, string name)
    {
      return AddTableColumn(table, name, null);
    }

    /// <summary>
    /// A null width leaves the column auto-sized. A value is taken as centimetres and converted to
    /// report units.
    /// </summary>
    private TableColumn AddTableColumn(TableObject table, string name, float? width)
    {
      TableColumn col = new TableColumn()
      {
        Name = name,
        AutoSize = !width.HasValue 
      };

      if ( !col.AutoSize )
        col.Width = width.Value * Units.Centimeters;

      table.Columns.Add(col);

      return col;
    }

    private TableCell CreateTableCell(string text, int colSpan, int rowSpan, ICCReportStyle style, Padding? padding = null)
    {
      TableCell cell = new TableCell()
        {
          // Если имя не записать в явном валиде получается проблема в линиях границ
          Name = FastReportHelper.CreateUniqueCellName(),
          Text = text 
        };

      cell.CreateUniqueName();
      // Spans are set only above 1, so passing 0 or 1 leaves the cell unspanned. The header code
      // relies on this for cells that sit under another cell's span.
      if ( rowSpan > 1 )
        cell.RowSpan = rowSpan;
      if ( colSpan > 1 )
        cell.ColSpan = colSpan;
      cell.ApplyStyle(FastReportHelper.StyleByName(style.ToString()));
      // Group header cells keep the alignment from their style. Every other style is centred both
      // ways.
      if ( style != ICCReportStyle.GroupHeader )
      {
        cell.HorzAlign = HorzAlign.Center;
        cell.VertAlign = VertAlign.Center;
      }
      if ( padding.HasValue )
        cell.Padding = padding.Value;

      return cell;
    }

    /// <summary>
    /// Row and column order here defines the grid. Every header row and every data row receives
    /// exactly one cell per table column, in column order, so the same loops must add to all of
    /// them.
    /// </summary>
    private void GenerateReportTable(TableObject table)
    {
      // Определяем максимальное количество строк заголовка
      int headerRowCount = GetHeaderRowCount();

      // Создаём строки для данных и заголовков
      TableRow[] DataRows = new TableRow[Template.GroupedColumns.Count];
      for (int i = 0; i < Template.GroupedColumns.Count; i++)
      {
        // Data row i is the template for source rows whose SYS_LEVEL equals i. Table_ManualBuild
        // finds it by the name "DataRow{i}".
        DataRows[i] = new TableRow()
          {
            Name = string.Format("DataRow{0}", i),
            AutoSize = true
          };
        table.Rows.Add(DataRows[i]);
      }
      TableRow[] headers = new TableRow[headerRowCount];
      for (int i = 0; i < headerRowCount; i++)
      {
        headers[i] = new TableRow
          {
            Name = string.Format("HeaderRow{0}", i),
            AutoSize = true
          };
        table.Rows.Add(headers[i]);
      }

      // All header rows repeat on each page.
      table.FixedRows = Template.ShowTableHeadersOnEachPage? headerRowCount : 0;

      // First column holds the group titles. Its header cell spans all header rows.
      AddTableColumn(table, "col_group_titles");
      // Добавляем первую колонку (групы строк)
      AddCellToHeaderRows(headers, "", ICCReportStyle.TableHeader);
      for (int i = 0; i < DataRows.Length; i++)
      {
        string colValueText;
        // A grand-total level in first position prints its display name as fixed text; all other
        // levels print the grouping value from the icc source.
        if (i == 0 && Template.GroupedColumns[i].ColumnAlias == "GRAND_TOTAL")
          colValueText = Template.GroupedColumns[i].DisplayName;
        else
          colValueText = string.Format("[{0}.{1}]", "icc", Template.GroupedColumns[i].DisplayColumnAlias);

        // The left padding grows by 10 per level so nested groups indent. The deepest level uses
        // the table header style instead of the group header style.
        TableCell DataCell = CreateTableCell(colValueText, 0, 0, (i == Template.GroupedColumns.Count - 1) ? ICCReportStyle.TableHeader : ICCReportStyle.GroupHeader, new Padding(i * 10, 0, 0, 0));
        DataRows[i].AddChild(DataCell);
      }

      // Добавляем вторую и последующие колонки (данные и заголовки)
      foreach (ReportColumn col in Template.PlainColumns)
      {
        AddTableColumn(table, col.ColumnAlias);


        // Если колонка регулярная она будет иметь одну строку заголовка
        if (col.Extender == null)
        {
          AddCellToHeaderRows(headers, col.DisplayName, ICCReportStyle.TableHeader);
          AddCellToDataRows(DataRows, col.DisplayColumnAlias);
        }
        else // Если колонка типа сабрепорт (имеет доп. заголовок)
        {
          List<ColumnHeaderRow> columnHeaders = col.Extender.HeaderRows;
          // Header rows above the extended column's own rows; the first extended row is stretched
          // over them.
          int baseHeaderRows = headers.Length - columnHeaders.Count;

          // Проходим по всем столбцам в последней строке заголовков и добавляем столбец и заголовок
          for (int subCol = 0; subCol < col.Extender.HeaderRows.Last().Cells.Count; subCol++)
          {
            AddTableColumn(table, string.Format("{0}_{1}", col.ColumnAlias, subCol));

            // Добавляем заголовки
            for (int row = 0; row < headerRowCount; row++)
            {              
              // Rows up to and including baseHeaderRows map to the extended column's first header
              // row. Later rows map one-to-one onto its remaining rows.
              int extRow = (row <= baseHeaderRows)? 0 : row - baseHeaderRows;
              int rowspan = (row == 0) ? (headerRowCount - columnHeaders.Count) + 1 : 1;
              // если в данной строке меньше ячеек чем макс. колличество
              int colspan = col.Extender.HeaderRows.Last().Cells.Count / columnHeaders[extRow].Cells.Count; // кол-во объединяемых колонок
              // Получаем соответствующий индекс ячейки из доп. строк заголовка
              int cellIndex = subCol / colspan;
              // Only the first leaf of a group keeps the full span. Later leaves get what is left
              // (span 3 gives 3, 2, 1), so each grid position still gets a cell. Cells with span 1
              // or less sit under the spanning cell.
              colspan -= subCol % colspan;
              // Subtracting the row index leaves the span only on the row where the title starts.
              // Example with 3 header rows and 2 extended rows: row 0 gets rowspan 2, row 1 gets 0
              // (covered), and row 2 gets -1, meaning no span, with the leaf title.
              rowspan -= row;
              TableCell cell = CreateTableCell(columnHeaders[extRow].Cells[cellIndex].Title, colspan, rowspan, ICCReportStyle.TableHeader);
              headers[row].AddChild(cell);
            }

            // Добавляем данные
            for (int row = 0; row < DataRows.Length; row++)
            {
              // Leaf cells bind to their own data column and take that cell's format. The last
              // data level uses the group total style.
              TableCell DataCell = CreateTableCell(string.Format("[{0}.{1}]", "icc", col.Extender.HeaderRows.Last().Cells[subCol].DataColumnName), 0, 0, (row == DataRows.Length - 1) ? ICCReportStyle.GroupTotal : ICCReportStyle.DataCell);
              DataCell.Format = col.Extender.HeaderRows.Last().Cells[subCol].Format;

              DataRows[row].AddChild(DataCell);
            }
          }
        }
      }
      // Cells added without a name get one here, as every cell must be named.
      foreach (TableRow row in table.Rows)
        for ( int i = 0; i < row.ChildObjects.Count; i++ )
          // Если имя отссутствует получаем проблему с линиями границ
          if ( string.IsNullOrEmpty(row[i].Name) )
            row[i].Name = FastReportHelper.CreateUniqueCellName();
    }

    private void AddCellToDataRows(TableRow[] DataRows, string columnAlias)
    {
      string dataValue = "";
      // An empty alias yields blank data cells that only keep the grid aligned.
      if (!string.IsNullOrEmpty(columnAlias)) // если assembly мы пропускаем, а значит нет ColumnAlias
        dataValue = String.Format("[{0}.{1}]", "icc", columnAlias);
      for (int i = 0; i < DataRows.Length; i++)
      {
        TableCell DataCell = CreateTableCell(dataValue, 0, 0, (i == DataRows.Length - 1) ? ICCReportStyle.GroupTotal : ICCReportStyle.DataCell);
        DataRows[i].AddChild(DataCell);
      }
    }

    /// <param name="headers">Заголовок. Все строки заголовка</param>
    /// <param name="headerText">Заголовочный текст соответствующий данной колонке</param>
    private void AddCellToHeaderRows(TableRow[] headers, string headerText, ICCReportStyle style)
    {
      for (int i = 0; i < headers.Length; i++)
      {
        // Header row i gets rowSpan headers.Length - i. With 3 rows that is 3, 2, 1, so the top
        // cell covers the whole header column and the ones below stay under its span.
        TableCell HeaderCell = CreateTableCell(headerText, 0, headers.Length - i, style);
        headers[i].AddChild(HeaderCell);
      }
    }

    //**************************************************************************
    // REPORT GENERATION METHODS
    //**************************************************************************

    private void GenerateReport(BandBase band)
    {
      var logId = ZLogger.StartBlock();

      band.Name = "ReportTableBand";
      tableBand = band;

      //
      // Create table object1
      //

      table = new TableObject();
      band.AddChild(table);
      table.Top = 0;
      table.Name = "statisticalTable";
      // The helper is bound to this table, and "cell" is passed along with the template.
      FastReportHelper = new FastReportTableHelper(table, Template, "cell");

      //
      // Generate table header and data
      //

      GenerateReportTable(table);

      // Added after the header and data rows, so it comes after them in the table's rows.
      FastReportHelper.AddPaddingRow(PADDING_ROW_HEIGHT);

      //
      // Generate table print methods
      //

      table.ManualBuild += Table_ManualBuild;


      ZLogger.DoneBlock(logId);
    }

    /// <summary>
    /// Prints the table row by row instead of letting FastReport bind it. Header rows come first,
    /// then, for each source row, the data template for that row's level.
    /// </summary>
    private void Table_ManualBuild(object sender, EventArgs e)
    {
      DataSourceBase iccSource = Report.GetDataSource("icc"); // Main datasource

      // Init rewinds the source so every build starts from its first row.
      iccSource.Init();

      TableObject tableObject = sender as TableObject;

      // print header
      for (int i = 0; i < GetHeaderRowCount(); i++)
        FastReportHelper.PrintRow(string.Format("HeaderRow{0}", i));

      // print data
      while ( iccSource.HasMoreRows )
      {
        // Rows marked deleted in the DataTable are still visited by the source and are skipped
        // here. SYS_LEVEL is read as a boxed long, so the column must hold 64-bit integers or the
        // cast fails.
        if ( (iccSource.CurrentRow as System.Data.DataRow).RowState != System.Data.DataRowState.Deleted )
        {
          long Level = (long)(iccSource.CurrentRow as System.Data.DataRow)["SYS_LEVEL"];
          FastReportHelper.PrintRow(string.Format("DataRow{0}", Level));
        }
        iccSource.Next();
      }
      tableObject.PageBreak();
      tableObject.ResultTable.AfterCalcBounds += ResultTable_AfterCalcBounds;
    }

    //**************************************************************************
    // REPORT PAGE METHODS
    //**************************************************************************

    private void ReportPage_ManualBuild(object sender, EventArgs e)
    {
      if (ICCTemplate.ShowTable)
        Report.Engine.ShowBand(tableBand);

      if (!ICCTemplate.ShowChart)
        return;

      if (!ICCTemplate.VerifyChartSettings())
      {
        // if chart is disabled because of inconsistent chart configuration
        ShowInconsistentMessage();
        return;
      }

      // additional page is to be created
      if (ICCTemplate.ShowTable && ICCTemplate.ChartPageBreak)
        Report.Engine.StartNewPage();

      DataSourceBase dsLocal = Report.GetDataSource(detailTable);

      dsLocal.Init();
      // if there any data to show
      object[] prevRowData = new object[EntityLevel];
      // Show Data
      while (dsLocal.HasMoreRows)
      {
        DataRow row = dsLocal.CurrentRow as DataRow;

        bool isGroupTotal = false;
        for (int i = 0; i < EntityLevel; i++)
          if (!row[i].Equals(prevRowData[i]))
          {
            isGroupTotal = true;
            break;
          }

        // With EntityLevel 0 there is nothing to compare, so the bands are shown for each row
        // reached.
        if (isGroupTotal || prevRowData.Length == 0)
        {
          // Extra room of 1 cm beyond the caption and one chart. Below that, a new page starts
          // before the group.
          if (Report.Engine.FreeSpace < masterBand.Height + chartPrototype.Height + Units.Centimeters)
            Report.Engine.StartNewPage();

          Report.Engine.StartKeep();
          Report.Engine.ShowBand(masterBand);
          Report.Engine.ShowBand(detailBand);
          Report.Engine.EndKeep();
        }

        // The current row's keys are saved as the group just shown.
        for (int i = 0; i < EntityLevel; i++)
          prevRowData[i] = row[i];

        // The source is not advanced on a group start, so the same test runs again on the next
        // pass. Once the current row matches the saved keys, Next moves on.
        if ( !isGroupTotal )
          dsLocal.Next();
      }
    }

    //**************************************************************************
    // REPORT CHARTS
    //**************************************************************************

    private void ShowInconsistentMessage()
    {
      // The band is created and shown at once during the page build, in place of the charts.
      DataBand band = FRUtils.NewDataBand(Report, ReportPage, "InconsistentMessageBand");
      TextObject message = new TextObject
        {
          Text = "(Chart settings are inconsistent. Please, check your chart settings.)"
        };
      message.Font = new System.Drawing.Font(message.Font.FontFamily, message.Font.Size * 1.5f, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
      message.TextColor = System.Drawing.Color.Red;
      message.Height = 2 * Units.Centimeters;
      message.AutoWidth = true;
      band.AddChild(message);
      band.Height = 2 * Units.Centimeters;
      Report.Engine.ShowBand(band);
    }
    
    private ICCReportTemplate ICCTemplate
    {
      get { return Template as ICCReportTemplate; }
    }

    private DataTable ICCTable
    {
      get { return DataSet.Tables["icc"]; }
    }

    private DataTable ChartDetailTable
    {
      get { return DataSet.Tables[detailTable]; }
    }

    private ICCChartOptions ChartOptions
    {
      get { return ICCTemplate.ICCChart; }
    }

    private int EntityLevel
    {
      // Position of the chart category among the grouping columns. The category sits at this index
      // in the chart table, and its value columns start right after it.
      get { return ICCTemplate.GroupedColumns.IndexOf(ICCTemplate.ICCChart.Category); }
    }

    /// <summary>
    /// Builds the chart table: copies of the grouping columns up to and including the category,
    /// then one column per chart series column, with types taken from icc. Example: with the
    /// category as the third grouping column, indexes 0-2 hold grouping values and chart values
    /// start at 3.
    /// </summary>
    private void PrepareChartData()
    {
      DataTable detail = new DataTable(detailTable);

      foreach (ReportColumn col in Template.GroupedColumns)
      {
        detail.Columns.Add(new DataColumn(col.DisplayColumnAlias, ICCTable.Columns[col.DisplayColumnAlias].DataType));
        if (col == ICCTemplate.ICCChart.Category)
          break;
      }

      foreach (Subcolumn sc in ICCTemplate.ICCChart.Columns.Select(c => ICCTemplate.ICCChart.GetSubcolumn(c)))
        detail.Columns.Add(new DataColumn(sc.Cell.DataColumnName, ICCTable.Columns[sc.Cell.DataColumnName].DataType));

      FillDetailRows(detail, EntityLevel);
      AbstractReportDataProcessor.SaveTableForDebug(detail, detailTable);
      // Any chart table from an earlier build is removed before the new one is added under the
      // same name.
      ClearDataSet();
      DataSet.Tables.Add(detail);
    }

    private void ClearDataSet()
    {
      if (DataSet.Tables.IndexOf(detailTable) != -1)
      {
        // Constraints are cleared before the table is removed from the set.
        DataSet.Tables[detailTable].Constraints.Clear();
        DataSet.Tables.Remove(detailTable);
      }
    }

    private void FillDetailRows(DataTable detail, int level)
    {
      // Only rows at the category's level are taken, so each chart point is one category row.
      // Values are copied by column name, so every chart table column must exist in icc.
      DataRow[] rows = ICCTable.Select("SYS_LEVEL = " + level);
      foreach (DataRow row in rows)
      {
        DataRow newRow = detail.NewRow();
        foreach (DataColumn col in detail.Columns)
          newRow[col] = row[col.ColumnName];
        detail.Rows.Add(newRow);
      }
    }

    /// <summary>
    /// Sets up a caption band bound to the chart table, with a nested detail band holding a
    /// one-cell table that carries the chart prototype. The caption band and detail band are stored
    /// in fields, because the page handler shows them itself.
    /// </summary>
    private void GenerateCharts(DataBand band)
    {
      masterBand = band;
      masterBand.KeepDetail = true;
      PrepareChartData();
      // Registered again so that GetDataSource can find the new chart table.
      Report.RegisterData(DataSet);
      masterBand.Name = "chartBand";
      masterBand.DataSource = Report.GetDataSource(detailTable);
      TextObject groupName = new TextObject
      {
        Name = "GroupName"
      };
      groupName.ApplyStyle(FastReportUtils.StyleByName(Report, "ChartGroupHeader"));
      masterBand.AddChild(groupName);

      string filter = string.Empty;
      // The caption lists the grouping values above the category, skipping GRAND_TOTAL. Example:
      // Region, City, then category Product gives "[chartDetail.Region] / [chartDetail.City]".
      foreach (DataColumn col in ChartDetailTable.Columns)
      {
        if (col.ColumnName == ChartOptions.Category.DisplayColumnAlias)
          break;

        if ( !(col.ColumnName == "GRAND_TOTAL") )
          filter = string.Format("{0}{1}[{2}.{3}]", filter, (!string.IsNullOrEmpty(filter)) ? " / " : "", detailTable, col.ColumnName);
      }

      groupName.Text = filter;
      groupName.Top = 0.5f * Units.Centimeters;
      groupName.Height = 0.5f * Units.Centimeters;
      groupName.AutoWidth = true;
      groupName.Dock = DockStyle.Top;
      masterBand.Height = groupName.Height;

      detailBand = new DataBand();
      detailBand.Name = "chartDetailBand";
      masterBand.Bands.Add(detailBand);
      detailBand.DataSource = Report.GetDataSource(detailTable);
      // Kept minimal; CanGrow and GrowToBottom let the band take the chart table's real height.
      detailBand.Height = PADDING_ROW_HEIGHT * Units.Centimeters;
      detailBand.CanGrow = true;
      detailBand.GrowToBottom = true;
      detailBand.KeepTogether = true;

      // A single chart object is reused. Each print refills it and copies it out through
      // chartTable.PrintRows.
      chartPrototype = CreateChart();

      chartTable = new TableObject();
      chartTable.CanBreak = false;
      detailBand.AddChild(chartTable);
      chartTable.Name = "chartTable";

      TableColumn column = new TableColumn
      {
        AutoSize = false,
        MaxWidth = chartPrototype.Width,
        Width = chartPrototype.Width
      };
      chartTable.Columns.Add(column);
      
      // Wrapped layout lets printed chart columns flow on to the next line when they exceed the
      // page width.
      chartTable.Layout = TableLayout.Wrapped;

      TableRow row = new TableRow()
        {
          AutoSize = false,
          Height = chartPrototype.Height
        };
      chartTable.Rows.Add(row);

      TableCell cell = new TableCell();
      cell.AddChild(chartPrototype);
      row.AddChild(cell);

      chartTable.ManualBuild += ChartTable_ManualBuild;
    }

    private void ChartTable_ManualBuild(object sender, EventArgs e)
    {
      DataSourceBase detail = Report.GetDataSource(detailTable);
      // The chart is the first object in the only cell of the only row, as built in
      // GenerateCharts.
      MSChartObject frChart = chartTable.Rows[0].ChildObjects[0].ChildObjects[0] as MSChartObject;
      switch (ChartOptions.MainSeries)
      {
        case ChartSeries.Columns:
          PrintColumnsChart(detail, frChart);
          break;
        case ChartSeries.Category:
          PrintCategoryChart(detail, frChart);
          break;
      }
    }

    // Iterate through same-category rows
    private void ForEachDetail(DataSourceBase detail, bool restoreRowNo, processRow f)
    {

      int initialRow = -1;
      if (restoreRowNo)
        initialRow = detail.CurrentRowNo;

      object[] rowBefore = new object[EntityLevel];
      for (int i = 0; i < EntityLevel; i++)
        rowBefore[i] = (detail.CurrentRow as DataRow)[i];

      while (detail.HasMoreRows)
      {
        DataRow row = detail.CurrentRow as DataRow;
        bool isNewCategory = false;
        for (int i = 0; i < EntityLevel; i++)
        {
          // If category changed - break
          if (!row[i].Equals(rowBefore[i]))
          {
            isNewCategory = true;
            break;
          }
          rowBefore[i] = row[i];
        }

        if (isNewCategory)
          break;

        f(row);
        detail.Next();
      }

      if (restoreRowNo)
        detail.CurrentRowNo = initialRow;
    }

    /// <summary>
    /// Category mode: each value column becomes a series whose points are the group's category
    /// rows. Separate charts are printed per column, or one chart with all series when SingleChart
    /// is set.
    /// </summary>
    private void PrintCategoryChart(DataSourceBase detail, MSChartObject frChart)
    {
      frChart.Chart.Legends.Clear();
      // For pies, the category names are first gathered without moving the source, so they can
      // feed the legend chart.
      if (ChartOptions.Type == ChartType.Pie)
      {
        List<string> titles = new List<string>();
        ForEachDetail(detail, true, delegate (DataRow r)
          {
            titles.Add(r[ChartOptions.Category.DisplayColumnAlias].ToString());
          });
        PrintPieLegend(frChart, titles.ToArray());
      }

      // CreateChart turns the Y axis off; category charts turn it back on.
      frChart.Chart.ChartAreas[0].AxisY.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.True;

      if (ChartOptions.SingleChart)
        PrepareSingleChart(frChart);

      MSChartSeries series = null;
      for (int colIndex = 0; colIndex < ChartOptions.Columns.Count; colIndex++)
      {
        int rowIndex = 0;
        ColumnHeaderCell cell = ChartOptions.GetSubcolumn(colIndex).Cell;
        if (ChartOptions.SingleChart)
        {
          System.Windows.Forms.DataVisualization.Charting.Series s = CreateSeries(ChartOptions.Columns[colIndex].Title);

          frChart.Chart.Series.Add(s);
          series = new FastReport.MSChart.MSChartSeries();
          frChart.Series.Add(series);
        }
        else
        {
          frChart.Chart.Titles.Clear();
          frChart.Chart.Titles.Add(ChartOptions.Columns[colIndex].Title);
          frChart.Series[0].ClearValues();
          series = frChart.Series[0];
        }
        frChart.Chart.ChartAreas[0].AxisX.CustomLabels.Clear();
        // The position is restored for every column but the last, so each column re-reads the same
        // group. The last pass leaves the source after the group for the page loop.
        ForEachDetail(detail, (colIndex < ChartOptions.Columns.Count - 1), delegate (DataRow row)
          {
            string colText = row[ChartOptions.Category.DisplayColumnAlias].ToString();
            frChart.Chart.Series.Last().Label = "#VALX";
            frChart.Chart.Series.Last().EmptyPointStyle.BorderWidth = 0;
            frChart.Chart.Series.Last().EmptyPointStyle.MarkerStyle = MarkerStyle.None;
            frChart.Chart.Series.Last()["EmptyPointValue"] = "Zero";
            string pointValue2 = string.Empty,
              pointValue = string.Empty;
            // Values start just after the category column; column 0 of the chart sits at
            // EntityLevel + 1.
            object value = row[colIndex + EntityLevel + 1];
            // Decimal is unboxed here because ObjectToDouble returns NaN for it.
            double dblVal = value is decimal ? (double)(decimal)value : ObjectValue.ObjectToDouble(value);

            pointValue = cell.FormatValue(value);
            if (ChartOptions.Type != ChartType.Pie)
              pointValue2 = ChartOptions.Columns[colIndex].Title;

            // Values of 3 or less get an empty label text.
            series.AddValue(dblVal > 3 ? pointValue : "", row[colIndex + EntityLevel + 1]);
            // Example: the first row (rowIndex 0) labels the range 0.5 to 1.5, the second 1.5 to
            // 2.5.
            frChart.Chart.ChartAreas[0].AxisX.CustomLabels.Add(rowIndex + 0.5f, rowIndex + 1.5f, colText);
            rowIndex++;
          });

        if (!ChartOptions.SingleChart)
        {
          chartTable.PrintColumn(0);
          chartTable.PrintRows();
        }
      }

      if (ChartOptions.SingleChart)
      {
        chartTable.PrintColumn(0);
        chartTable.PrintRows();
      }
    }

    /// <summary>
    /// Columns mode: each category row of the group becomes a series whose points are the chart's
    /// value columns. A chart is printed per row, or one combined chart at the end when SingleChart
    /// is set.
    /// </summary>
    private void PrintColumnsChart(DataSourceBase detail, MSChartObject frChart)
    {
      if (ChartOptions.Type == ChartType.Pie)
        PrintPieLegend(frChart, ChartOptions.Columns.Select(c => ChartOptions.GetSubcolumn(c).FullTitle).ToArray());

      if (ChartOptions.SingleChart)
        PrepareSingleChart(frChart);

      ForEachDetail(detail, false, delegate (DataRow row)
        {
          string colText = row[ChartOptions.Category.DisplayColumnAlias].ToString();
          MSChartSeries series;
          if (!ChartOptions.SingleChart)
          {
            frChart.Chart.Titles.Clear();
            frChart.Chart.Titles.Add(colText);
            frChart.Chart.Series[0].Label = "#VALX";
            series = frChart.Series[0];
          }
          else
          {
            System.Windows.Forms.DataVisualization.Charting.Series s = CreateSeries(colText);
            frChart.Chart.Series.Add(s);
            series = new FastReport.MSChart.MSChartSeries();
            frChart.Series.Add(series);
            s.Label = "#VALX";
          }
          series.ClearValues();
          frChart.Chart.ChartAreas[0].AxisX.CustomLabels.Clear();
          for (int i = 0; i < ChartOptions.Columns.Count; i++)
          {
            int index = i + EntityLevel + 1;
            ColumnHeaderCell cell = ChartOptions.GetSubcolumn(i).Cell;

            string pointValue = string.Empty, pointValue2 = string.Empty;

            // Only values above 3 get a formatted label; smaller ones keep an empty label.
            if ( DbUtils.AsFloat(row, row.Table.Columns[index].ColumnName) > 3 )
              pointValue = cell.FormatValue(row[index]);

            // Pie slices use the formatted value on the axis label; other types use the column
            // title.
            if ( ChartOptions.Type == ChartType.Pie )
              pointValue2 = pointValue;
            else
              pointValue2 = ChartOptions.Columns[i].Title;


            series.AddValue(pointValue, row[index]);
            frChart.Chart.ChartAreas[0].AxisX.CustomLabels.Add(i + 0.5f, i + 1.5f, pointValue2);
          }

          if (!ChartOptions.SingleChart)
          {
            // Вывод значений всех серий
            chartTable.PrintColumn(0);
            chartTable.PrintRows();
          }

        });

      if (ChartOptions.SingleChart)
      {
        // Вывод значений всех серий
        chartTable.PrintColumn(0);
        chartTable.PrintRows();
      }
    }

    /// <summary>
    /// Empties the prototype's series and legends, both in the chart and in the FastReport wrapper,
    /// so the per-series lists grow in step as series are added. A bottom table legend is then
    /// added for the combined chart.
    /// </summary>
    private void PrepareSingleChart(MSChartObject frChart)
    {
      frChart.Chart.Titles.Clear();
      frChart.Chart.Series.Clear();
      frChart.Series.Clear();
      frChart.Chart.Legends.Clear();

      Legend legend = new System.Windows.Forms.DataVisualization.Charting.Legend();
      legend.LegendStyle = System.Windows.Forms.DataVisualization.Charting.LegendStyle.Table;
      legend.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Bottom;
      frChart.Chart.Legends.Add(legend);
    }

    /// <summary>
    /// Prints one extra chart whose points are the given names with value 0 and a table legend
    /// docked at the top. The legend is then removed so later prints of the shared prototype do not
    /// carry it.
    /// </summary>
    private void PrintPieLegend(MSChartObject frChart, string[] values)
    {
      frChart.Chart.Titles.Clear();
      frChart.Chart.Legends.Clear();
      Legend legend = new System.Windows.Forms.DataVisualization.Charting.Legend("Legend1");
      legend.Docking = System.Windows.Forms.DataVisualization.Charting.Docking.Top;
      legend.Alignment = System.Drawing.StringAlignment.Center;
      legend.LegendStyle = System.Windows.Forms.DataVisualization.Charting.LegendStyle.Table;
      frChart.Chart.Legends.Add(legend);
      frChart.Chart.Series[0].Label = "#VALX";
      frChart.Series[0].ClearValues();
      foreach (string v in values)
        frChart.Series[0].AddValue(v, 0);

      chartTable.PrintColumn(0);
      chartTable.PrintRows();
      frChart.Chart.Legends.Clear();
    }

    private MSChartObject CreateChart()
    {
      MSChartObject frChart = new MSChartObject();
      // 2 Centimeters for page margins
      float maxChartWidth = (ReportPage.PaperWidth - ReportPage.LeftMargin - ReportPage.RightMargin) * Units.Centimeters / 10 - 2 * Units.Centimeters;
      // 5 Centimeters for title and legend
      float maxChartHeight = (ReportPage.PaperHeight - ReportPage.TopMargin - ReportPage.BottomMargin) * Units.Centimeters / 10 - 5 * Units.Centimeters;
      // A size outside the three cases leaves the chart object's default size.
      switch (ChartOptions.Size)
      {
        case ChartSize.Small:
          frChart.Height = 6 * Units.Centimeters;
          frChart.Width = 8 * Units.Centimeters;
          break;
        case ChartSize.Medium:
          frChart.Width = maxChartWidth;
          frChart.Height = 7 * Units.Centimeters;
          break;
        case ChartSize.Large:
          frChart.Width = maxChartWidth;
          frChart.Height = maxChartHeight;
          break;
      }

      // The prototype starts with one series. The per-chart print paths refill Series[0], and
      // single-chart mode clears it first.
      frChart.Chart.Series.Add(CreateSeries("Series 1"));

      frChart.Series.Add(new MSChartSeries());

      frChart.Chart.ChartAreas.Add(new System.Windows.Forms.DataVisualization.Charting.ChartArea());

      // Interval 1 puts a label at every category position.
      frChart.Chart.ChartAreas[0].AxisX.Interval = 1;
      // Grids
      frChart.Chart.ChartAreas[0].AxisY.MajorGrid.Enabled = false;
      frChart.Chart.ChartAreas[0].AxisX.MajorGrid.Enabled = false;

      frChart.Chart.ChartAreas[0].AxisY.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.False;
      frChart.Chart.Series[0].XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.String;

      return frChart;
    }

    System.Windows.Forms.DataVisualization.Charting.Series CreateSeries(string name)
    {
      System.Windows.Forms.DataVisualization.Charting.Series series = new System.Windows.Forms.DataVisualization.Charting.Series(name);
      // Bar and column types are drawn as cylinders, pies as concave and lines with width 3. An
      // unlisted type only fails a debug assertion and keeps the default series type.
      switch (ICCTemplate.ICCChart.Type)
      {
        case ChartType.Bar:
          {
            series.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Bar;
            series["DrawingStyle"] = "Cylinder";
          }
          break;
        case ChartType.StackedBar:
          {
            series.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.StackedBar;
            series["DrawingStyle"] = "Cylinder";
          }
          break;
        case ChartType.StackedBar100:
          {
            series.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.StackedBar100;
            series["DrawingStyle"] = "Cylinder";
          }
          break;
        case ChartType.Columns:
          {
            series.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Column;
            series["DrawingStyle"] = "Cylinder";
          }
          break;
        case ChartType.StackedColumn:
          {
            series.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.StackedColumn;
            series["DrawingStyle"] = "Cylinder";
          }
          break;
        case ChartType.StackedColumn100:
          {
            series.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.StackedColumn100;
            series["DrawingStyle"] = "Cylinder";
          }
          break;
        case ChartType.Line:
          {
            series.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series.BorderWidth = 3;
          }
          break;
        case ChartType.Pie:
          {
            series.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Pie;
            series["DrawingStyle"] = "Concave";
          }
          break;
        default:
          System.Diagnostics.Debug.Assert(false);
          break;
      }
      return series;
    }

    /// <summary>
    /// True when the current row of detail has the same value as the current row of master in every
    /// column of master, looked up by name.
    /// </summary>
    private bool MatchRows(DataSourceBase detail, DataSourceBase master)
    {
      foreach (Column col in master.Columns)
        if (!(detail.CurrentRow as DataRow)[col.Name].Equals((master.CurrentRow as DataRow)[col.Name]))
          return false;
      
      return true;
    }

    #region Report fields

    //**************************************************************************
    // REPORT FIELDS
    //**************************************************************************

    private FastReport.Table.TableObject chartTable;
    private DataBand masterBand;
    private DataBand detailBand;
    private MSChartObject chartPrototype;
    /// <summary>
    /// Name under which the chart table is added to the data set and registered with the report.
    /// </summary>
    private string detailTable = "chartDetail";

    /// <summary>
    /// Callback used by ForEachDetail for each row of one group.
    /// </summary>
    private delegate void processRow(DataRow r);

    #endregion
  }
}
