using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using FastReport;
using FastReport.MSChart;
using FastReport.Preview;
using FastReport.Table;
using FastReport.Utils;

using FastReport.Data;
using MXreport.TemplateElements;
using System.Windows.Forms.DataVisualization.Charting;
using FastReport.Export.Html;
using System.Data.SqlClient;
using MXreport.InternalClasses;
using MXreport.Types;
using Cyronex.Utils;
using Cyronex.Utils.Logger;
using Cyronex.FRUtils;

namespace MXreport.ReportEngines.CDR
{
    class CDRReportViewProducer : AbstractReportViewProducer
    {
        private CheckBoxObject cbExpandCall;
        private FastReportTableHelper FRDetailHelper;
        private FastReportTableHelper FRMasterHelper;
        private bool showExpandCheckBoxes;
        private int masterGroupCount;


        public Dictionary<AggregateFunction, ReportColumn> Footers { get; set; }

        public override bool CreateReportTemplate()
        {
            showExpandCheckBoxes = ((int)Template.ReportViews & (int)ReportView.DetailCollapsed) > 0;

            string reportTemplateFile = GlobalConstants.InternalDataPath + "cdr.frx";


            Logger.Info("Loading FR template: " + reportTemplateFile);


            // A list of master records expended to full detail
            expandedCalls.Clear();

            // load report
            Report.Load(reportTemplateFile);

            Logger.Info("Registering data");
            Report.RegisterData(DataSet);

            // set report's title
            SetReportTitle();

            // tune up common report settings
            AdjustCommonReportSettings();

            ReportPage page = (ReportPage) Report.FindObjectRecursively("Page");

            // create report table
            if ((Template.ReportViews & ReportView.Summary) > 0)
            {
                CreateMasterReportTable(Report.NewDataBand(page, "MasterReportTableBand"));
            }

            // create chart
            if ((Template.ReportViews & ReportView.Chart) > 0 && Template.Chart.Verified())
            {
                CreateChart(Report.NewDataBand(page, "ReportChartBand"));
            }


            // create Detailed table
            if ((Template.ReportViews & (ReportView.DetailCollapsed | ReportView.DetailExpanded)) > 0)
            {
                CreateDetailReportTable(Report.NewDataBand(page, "DetailReportTableBand"));
            }


#if DEBUG
            Report.Save(Logger.LogPath + @"cdr.frx");
#endif

            return true;
        }

        private void CreateChart(BandBase chartBand)
        {
            Logger.Log();

            MSChartObject frChart = new MSChartObject();
            chartBand.AddChild(frChart);

            frChart.Width = Units.Centimeters * (float) 18;
            frChart.Height = Units.Centimeters * (float) 10;

            var s = new System.Windows.Forms.DataVisualization.Charting.Series("Series 1");

            switch (Template.Chart.Type)
            {
                case ChartType.None:
                    return;
                case ChartType.Bar:
                    s.ChartType = SeriesChartType.Bar;
                    s["DrawingStyle"] = "Cylinder";
                    break;
                case ChartType.Columns:
                    s.ChartType = SeriesChartType.Column;
                    s["DrawingStyle"] = "Cylinder";
                    break;
                case ChartType.Line:
                    s.ChartType = SeriesChartType.FastLine;
                    break;
                case ChartType.Pie:
                    s.ChartType = SeriesChartType.Pie;
                    s["LabelStyle"] = "Outside";
                    s["DrawingStyle"] = "Concave";
                    break;
            }

            chartBand.Height = Units.Centimeters * (float) 12;

            frChart.Chart.Series.Add(s);
            frChart.Chart.ChartAreas.Add(new System.Windows.Forms.DataVisualization.Charting.ChartArea());
            frChart.Chart.ChartAreas[0].AxisX.Interval = (double) 1;
            frChart.Series.Add(new MSChartSeries());

            frChart.GrowToBottom = true;
            frChart.DataSource = Report.GetDataSource("chart");
            frChart.Series[0].XValue = "[chart.XValue]";
            frChart.Series[0].YValue1 = "[chart.YValue]";

            s.XValueType = ChartValueType.String;
            SetAxisTitles(frChart);
        }

        private void SetAxisTitles(MSChartObject frChart)
        {
            frChart.Chart.ChartAreas[0].AxisX.Title = Template.Chart.ColumnX.DisplayName;
            string yAxisTitle = string.Empty;
            string selectedSummaryYColumn = EnumUtils.GetDescription(Template.Chart.AggregateY.Type);

            if(Template.Chart.AggregateY.Type == AggregateFunctions.Count)
            {
                yAxisTitle = selectedSummaryYColumn;
            } else if(Template.Chart.AggregateY.Type == AggregateFunctions.Dictionary || Template.Chart.AggregateY.Type == AggregateFunctions.DictionaryPrc)
            {
                yAxisTitle = Template.Chart.AggregateY.DisplayName;
            } else
            {
                yAxisTitle = selectedSummaryYColumn + "( " + Template.Chart.ColumnY.DisplayName + " )";
            }
            frChart.Chart.ChartAreas[0].AxisY.Title = yAxisTitle;
        }


        void CallsDecorator_ManualBuild(object sender, EventArgs e)
        {
            ReportPage monthPage = (ReportPage)sender;


        }

        private void CreateMasterReportTable(BandBase band)
        {
            Logger.Log();

            TableObject masterTable = new TableObject();
            band.AddChild(masterTable);

            // set report's table properties
            masterTable.Top = 0;
            masterTable.Name = "masterTable";

            FRMasterHelper = new FastReportTableHelper(masterTable, Template, "m_cell");

            // the following lists will be used to keep column names
            List<string> headerTitles = new List<string>();
            List<string> fields = new List<string>();

            masterGroupCount = 0;

            // set the order of columns
            RetrieveMasterReportFields(masterTable, headerTitles, fields);

            var groups = Template.GroupedColumns.Where(x => x.ShowHeader);

            ReportColumn lastGroup = groups.Count() > 0 ? groups.Last() : null;


            // Add extra column for empty space
            TableColumn emptyColumn = new TableColumn();
            emptyColumn.Name = "m_col_Empty";
            emptyColumn.AutoSize = true;
            masterTable.Columns.Insert(masterGroupCount, emptyColumn);

            
            
            fields.Insert(masterGroupCount, "");
            headerTitles.Insert(masterGroupCount, "");

            TableRow headerRow = FRMasterHelper.InsertMasterTableHeader(headerTitles.ToArray(), HorzAlign.Center);
            headerRow[0].ColSpan = masterGroupCount + 1;

            

            int lastGroupLevel = 0;
            foreach (ReportColumn groupColumn in Template.GroupedColumns)
            {

                if (groupColumn != lastGroup)
                {
                    TableRow groupHeader = FRMasterHelper.CreateRow($"Row_GroupHeader_{groupColumn.ColumnAlias}", "DataCell", fields.ToArray());
                    masterTable.Rows.Add(groupHeader);


                    for (int i = 0; i < lastGroupLevel; i++)
                    {
                        groupHeader[i].Text = "";
                    }
                    groupHeader[lastGroupLevel].Text = "[master." + groupColumn.DisplayColumnAlias + "]";
                    groupHeader[lastGroupLevel].ColSpan = (masterGroupCount) - lastGroupLevel + 1;

                    for (int i = 0; i <= masterTable.ColumnCount; i++)
                    {
                        if (i < masterGroupCount && i == lastGroupLevel)
                        {
                            groupHeader[i].ApplyStyle(FRMasterHelper.StyleByName("SummaryGroupHeader"));
                        }
                        else if (i >= masterGroupCount)
                        {
                            groupHeader[i].ApplyStyle(FRMasterHelper.StyleByName("SummaryGroupHeaderDetails"));
                            groupHeader[i].HorzAlign = FastReport.HorzAlign.Right;
                        }
                    }
                }
                

                if (!groupColumn.ShowHeader)
                {
                    lastGroupLevel++;
                    continue;
                }

                TableRow groupFooter = FRMasterHelper.CreateRow($"Row_GroupFooter_{groupColumn.ColumnAlias}", "DataCell", fields.ToArray());
                masterTable.Rows.Add(groupFooter);

                groupFooter[lastGroupLevel].ColSpan = (masterGroupCount) - lastGroupLevel + 1;

                groupFooter[lastGroupLevel].Text = (groupColumn != lastGroup)? "" : string.Empty;
                groupFooter[lastGroupLevel].Text += "[master." + groupColumn.DisplayColumnAlias + "]";
                groupFooter[lastGroupLevel].Border.Lines = BorderLines.All;
                groupFooter[lastGroupLevel].Border.Color = Color.LightGray;

                for (int i = 0; i < groupFooter.ChildObjects.Count; i++)
                {
                    groupFooter[i].AutoWidth = true;
                }

                groupFooter.AutoSize = true;

                for (int i = 0; i < masterTable.ColumnCount; i++)
                {
                    if (i != lastGroupLevel && i < masterGroupCount)
                    {
                        groupFooter[i].Text = "";
                    }

                    if (groupColumn != lastGroup)
                    {

                        groupFooter[i].ApplyStyle(FRMasterHelper.StyleByName("GroupFooter"));
                        if (i <= masterGroupCount)
                        {
                            groupFooter[i].Text = "";
                        }
                    } else if(i > lastGroupLevel)
                    {
                        groupFooter[i].Border.Lines = BorderLines.All;
                        groupFooter[i].Border.Color = Color.LightGray;
                    }
                }

                for (int i = masterGroupCount + 1; i < masterTable.ColumnCount; i++)
                {
                    groupFooter[i].HorzAlign = FastReport.HorzAlign.Right;
                }

                lastGroupLevel++;
            }

            TableRow totalFooter = FRMasterHelper.CreateRow("Row_ReportTotals", "GroupFooter", fields.ToArray());

            masterTable.Rows.Add(totalFooter);


            lastGroupLevel = 0;

            totalFooter[lastGroupLevel].ColSpan = (masterGroupCount) - lastGroupLevel + 1;
            totalFooter[lastGroupLevel].Text = "";

            for (int i = 1; i < masterTable.ColumnCount; i++)
            {
                totalFooter[i].HorzAlign = FastReport.HorzAlign.Right;
            }


            FRMasterHelper.AddPaddingRow(0.25f);
            FRMasterHelper.AddPaddingRow(0.1f);


            masterTable.ManualBuild += masterTable_ManualBuild;
        }

        private void RetrieveMasterReportFields(TableObject table, List<string> headerTitles, List<string> fields)
        {
            Logger.Log();
            
            // Set the order of column in master report
            foreach (System.Data.DataColumn column in DataSet.Tables["master"].Columns)
            {
                // find corresponding parameters
                var reportColumn = Template.GroupedColumns.FindColumnByAlias(column.ColumnName);
                if (reportColumn != null)
                {
                    // if this is a group column, add it
                    TableColumn tableColumn = new TableColumn();

                    tableColumn.Name = "m_col_" + column.ColumnName;

                    if(!reportColumn.ShowHeader)
                    {
                        tableColumn.Width = 0;
                        tableColumn.AutoSize = false;
                    }
                    else
                    {
                        tableColumn.Width = Units.Centimeters * 1;
                        tableColumn.AutoSize = false;
                    }
                    tableColumn.MaxWidth = Units.Centimeters * (float)8;

                    // add report column to Routedetail band header
                    table.Columns.Add(tableColumn);
                    headerTitles.Add("");
                    
                    fields.Add("[master." + reportColumn.DisplayColumnAlias + "]");

                    masterGroupCount++;
                }
                else
                {
                    KeyValuePair<AggregateFunction, ReportColumn> footer = GetFooterByFormattedColumn(column.ColumnName);
                    // if this is a plain column, add it for if it has corresponding summarized one
                    if (footer.Key != null && footer.Value != null)
                    {
                        TableColumn tableColumn = new TableColumn();

                        tableColumn.Name = "m_col_" + column.ColumnName;
                        tableColumn.MaxWidth = Units.Centimeters * (float) 8;
                        tableColumn.AutoSize = true;

                        // add report column to Routedetail band header
                        table.Columns.Add(tableColumn);
                        headerTitles.Add(footer.Key.GetColumnTitle(footer.Value.DisplayName));
                        fields.Add($"[master.{footer.Key.DecorateSummaryColumnName(footer.Value.CallSummaryDisplayColumnAlias)}]");
                    }
                }
            }
        }

        void masterTable_ManualBuild(object sender, EventArgs e)
        {
            DataSourceBase ds = Report.GetDataSource("master");
            ds.Init();

            


            // the data row contains summarized call data
            TableObject table = sender as TableObject;
            
            
            // print header row
            table.PrintRow(0);
            // reset column width
            table.PrintColumns();
            

            int lastRowLevel = 0;

            while(ds.HasMoreRows)
            {
                int level = (int)((System.Data.DataRow)ds.CurrentRow)["SYS_LEVEL"] - 1;
                var shouldPrintRow = false;
                ReportColumn currentGroup = null;

                if (level >= 0)
                {

                    currentGroup = Template.GroupedColumns[level];
                    shouldPrintRow = currentGroup.ShowHeader;
                }
                else
                {
                    shouldPrintRow = true;
                }

                if(shouldPrintRow)
                {
                    if(currentGroup == null)
                    {
                        if (Template.ShowEmptyLines)
                        {
                            FRMasterHelper.PrintRow(FRMasterHelper.GetPaddingRowName(0.25f));
                        }
                        FRMasterHelper.CreateBorderCell(table.Rows[FRMasterHelper.FindRow("Row_ReportTotals")], true, true);
                        FRMasterHelper.PrintRow("Row_ReportTotals");
                    } 
                    else
                    {
                        if(level > lastRowLevel)
                        {
                            for (int i = lastRowLevel; i < level; i++)
                            {
                                var groupLevel = i + 1;
                                var savedRow = ds.CurrentRowNo;
                                while (ds.HasMoreRows)
                                {
                                    if ((int)((System.Data.DataRow)ds.CurrentRow)["SYS_LEVEL"] <= groupLevel)
                                        break;
                                    ds.Next();
                                }

                                if (Template.ShowEmptyLines && level == masterGroupCount - 2)
                                {

                                        FRMasterHelper.PrintRow(FRMasterHelper.GetPaddingRowName(0.1f));


                                }

                                string rowName = $"Row_GroupHeader_{Template.GroupedColumns[i].ColumnAlias}";
                                FRMasterHelper.CreateBorderCell(table.Rows[FRMasterHelper.FindRow(rowName)], true, true);
                                FRMasterHelper.PrintRow(rowName);
                                ds.CurrentRowNo = savedRow;
                            }
                        }
                        if (level > masterGroupCount - 3)
                        {
                            string rowName = $"Row_GroupFooter_{currentGroup.ColumnAlias}";
                            FRMasterHelper.CreateBorderCell(table.Rows[FRMasterHelper.FindRow(rowName)], false, true);
                            FRMasterHelper.PrintRow(rowName);
                        }

                    }
                    lastRowLevel = level;
                }
                ds.Next();
            }
            table.PageBreak();
            
            table.ResultTable.AfterCalcBounds += new EventHandler(ResultTable_AfterCalcBounds);

        }

        private KeyValuePair<AggregateFunction, ReportColumn> GetFooterByFormattedColumn(string formattedColumn)
        {
            foreach (var val in Footers)
            {
                if(formattedColumn.Equals(val.Key.DecorateSummaryColumnName(val.Value.CallSummaryColumnAlias))) 
                {
                    return new KeyValuePair<AggregateFunction, ReportColumn>(val.Key, val.Value);
                }
            }
            return new KeyValuePair<AggregateFunction, ReportColumn>(null, null);
        }



        private void CreateDetailReportTable(BandBase band)
        {
            Logger.Log();

           
            // create report table
            TableObject table = new TableObject();

            // set report's table properties
            table.Top = 0;
            table.Name = "detailTable";

            band.AddChild(table);
            FRDetailHelper = new FastReportTableHelper(table, Template, "d_cell");

			Report.SetParameterValue("expandedCalls", expandedCalls);
			// the following lists will be used to keep column names
			List<string> headerTitles = new List<string>();
            List<string> fields = new List<string>();

            TableRow tableHeader;
            // determine column's order
            if (showExpandCheckBoxes)
            {
                TableColumn column = new TableColumn();
                column.Name = "d_drill_Col";

                table.Columns.Add(column);

                headerTitles.Add("");
				fields.Add("");
			}

            Logger.Info("Creating table columns");
            foreach (ReportColumn reportColumn in Template.PlainColumns)
            {

                TableColumn column = new TableColumn();
                column.AutoSize = true;
                column.Name = reportColumn.ColumnAlias;


                table.Columns.Add(column);
                headerTitles.Add(reportColumn.DisplayName);
                fields.Add("[detail." + reportColumn.DisplayColumnAlias + "]");
            }

            FRDetailHelper.AddPaddingRow(0.1f);
            FRDetailHelper.AddPaddingRow(0.25f);
            FRDetailHelper.AddPaddingRow(0.5f);

            Logger.Info("Prepare footer descriptor");
            FRDetailHelper.GenerateFooterDescr();
            FRDetailHelper.InsertDetailTableHeader(headerTitles.ToArray());

            tableHeader = FRDetailHelper.AddDataRow(fields.ToArray());
            tableHeader.AutoSize = true;




            table.FixedRows = Template.ShowTableHeadersOnEachPage ? 2 : 0;


			if (showExpandCheckBoxes)
            {
                CreateExpandControl(table, tableHeader);
			}

            Logger.Info("Creating groups");
            int groupLevel = 0;
            foreach (var reportColumn in Template.GroupedColumns)
            {
                string groupHeader = reportColumn.DisplayName + " : [master." + reportColumn.DisplayColumnAlias + "]";
                FRDetailHelper.AddGroup(groupLevel, groupHeader);
                groupLevel++;
            }
            FRDetailHelper.AddGroup(Int32.MaxValue, "");

            table.ManualBuild += new EventHandler(detailedTable_ManualBuild);

            table.BeforePrint += new EventHandler(table_BeforePrint);
        }

        private void CreateExpandControl(TableObject table, TableRow tableRow)
        {
            Debug.Assert(table.Columns.Count > 0);
            var column = table.Columns[0];
            column.Name = "Column_ExpandCall";
            column.AutoSize = false;
            column.Width = Units.Centimeters * 0.5f;

            cbExpandCall = new CheckBoxObject();
            cbExpandCall.Width = Units.Centimeters * 0.3f;
            cbExpandCall.Height = Units.Centimeters * 0.3f;
            cbExpandCall.Name = "CheckBoxCall";
            cbExpandCall.Hyperlink.Kind = FastReport.HyperlinkKind.Custom;
            cbExpandCall.Border.Lines = BorderLines.All;
            cbExpandCall.Left = Units.Centimeters * 0.05f;
            cbExpandCall.Top = Units.Centimeters * 0.05f;
            cbExpandCall.Hyperlink.Expression = "[detail.SYS_MASTER_ID]";
            cbExpandCall.CheckedSymbol = FastReport.CheckedSymbol.Plus;
            cbExpandCall.UncheckedSymbol = FastReport.UncheckedSymbol.Minus;
            cbExpandCall.Checked = true; // colapsed = true
            cbExpandCall.ClickEvent = "ExpandCall_Click";
            cbExpandCall.Cursor = System.Windows.Forms.Cursors.Hand;

            foreach (TableRow row in table.Rows)
            {
                if (row.Index == tableRow.Index)
                {
                    var tblCell = (row.ChildObjects[0] as TableCell);
                    tblCell.AddChild(cbExpandCall);

                }
            }

        }

        private void CreateCheckBoxColumn(ref TableObject table)
        {
            return;
        }

        void table_BeforePrint(object sender, EventArgs e)
        {
            TableResult result = (sender as TableObject).ResultTable;

            long lastExpCallId = -1;
            var isFirstInFamily = false;

            for (int row = 0; row < result.RowCount; row++)
            {
                if (result.Rows[row][0].ChildObjects.Count == 0)
                    continue;

                long hyperLinkVal;
                if (!long.TryParse((result.Rows[row][0].ChildObjects[0] as CheckBoxObject).Hyperlink.Value, out hyperLinkVal))
                    return;
                
                
                if (hyperLinkVal != lastExpCallId)
                {
                    isFirstInFamily = true;
                    if(expandedCalls.Contains(hyperLinkVal))
                    {
                        (result.Rows[row][0].ChildObjects[0] as CheckBoxObject).Left = -10000f;
                        (result.Rows[row][0].ChildObjects[0] as CheckBoxObject).Checked = false;
                        result.Rows[row].AutoSize = false;
                        result.Rows[row].Height = 0f;
                    } 
                    else
                    {
                        (result.Rows[row][0].ChildObjects[0] as CheckBoxObject).Left = 0.05f;
                        result.Rows[row].Height = Units.Centimeters*0.4f;
                        (result.Rows[row][0].ChildObjects[0] as CheckBoxObject).Checked = true;
                    }

                }
                else
                {
                    if(expandedCalls.Contains(hyperLinkVal))
                    {
                        result.Rows[row].Height = Units.Centimeters * 0.4f;
                        (result.Rows[row][0].ChildObjects[0] as CheckBoxObject).Left = isFirstInFamily ? 0.05f : -10000f;
                        (result.Rows[row][0].ChildObjects[0] as CheckBoxObject).Checked = false;
                    } else
                    {
                        result.Rows[row].AutoSize = false;
                        result.Rows[row].Height = 0f;
                        (result.Rows[row][0].ChildObjects[0] as CheckBoxObject).Checked = true;
                        (result.Rows[row][0].ChildObjects[0] as CheckBoxObject).Left = -10000f;
                    }
                    isFirstInFamily = false;
            }
                

                lastExpCallId = hyperLinkVal;

            }
        }

        void detailedTable_ManualBuild(object sender, EventArgs e)
        {
            DataSourceBase masterDataSource = Report.GetDataSource("master");
            masterDataSource.Init();

            DataSourceBase detailDataSource = Report.GetDataSource("detail");
            detailDataSource.Init();

            // the data row contains summarized call data
            TableObject table = sender as TableObject;


            // print header row
            FRDetailHelper.PrintRow("Detail_Row_Header");

            if(Template.ShowEmptyLines)
            {
                FRDetailHelper.PrintRow(FRDetailHelper.GetPaddingRowName(0.1f));
            }
            int currentMasterLevel = 0;
            while (masterDataSource.HasMoreRows)
            {
                var level = ((int)masterDataSource["SYS_LEVEL"]);

                for (var i = currentMasterLevel; i <= level; i++)
                {
                    if (i > 0 && Template.GroupedColumns[i - 1].ShowHeader)
                        FRDetailHelper.PrintGroupHeader(i-1);
                }
                

                // printing detail rows
                if (level == Template.GroupedColumns.Count)
                {
                    detailDataSource.CurrentRowNo = (int)masterDataSource["SYS_DETAIL_ROW_INDEX"];
                    if (Arith.ObjectEquals(detailDataSource["SYS_ROWTYPE"], 1))
                    {
                        int row = FRDetailHelper.FindRow("Row_Data");
                        Debug.Assert(row != -1);
                        
                        int rowspan = (int)detailDataSource["SYS_SESSION_NUM"];

                        if (showExpandCheckBoxes)
                        {
                            FRDetailHelper.CreateBorderCell(table.Rows[row], true, true);
                            table.PrintRow(row);
                            (table.Rows[row][0].ChildObjects[0] as CheckBoxObject).Visible = true;
                            table.PrintColumns();
                        }
                        
                        detailDataSource.Next();
                        for (int i = 0; i < rowspan; i++)
                        {
                            FRDetailHelper.CreateBorderCell(table.Rows[row], i == 0, i == (rowspan - 1));
                            table.PrintRow(row);
                            table.PrintColumns();
                            detailDataSource.Next();
                        }
                    }
                    else Debug.Assert(false);

                }

                if (Template.ShowEmptyLines)
                {
                    FRDetailHelper.PrintRow(FRDetailHelper.GetPaddingRowName(0.1f));
                    table.PrintColumns();
                }

                if (level > 0)
                {
                    if (Template.GroupedColumns[level - 1].ShowFooter)
                    {
                        FRDetailHelper.PrintGroupFooter(level - 1);
                        if (Template.ShowEmptyLines)
                        {
                            FRDetailHelper.PrintRow(FRDetailHelper.GetPaddingRowName(0.5f));
                            table.PrintColumns();
                        }
                    }
                    
                }
                else if (level == 0)
                {
                    FRDetailHelper.PrintGroupFooter(Int32.MaxValue);
                }

                currentMasterLevel = (int)masterDataSource["SYS_LEVEL"];
                masterDataSource.Next();
            }

            table.ResultTable.AfterCalcBounds += new EventHandler(ResultTable_AfterCalcBounds);
        }


        


        
        private List<long> expandedCalls = new List<long>();
    }








}
