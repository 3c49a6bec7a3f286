/*
 * Runs one SQL query per table definition and collects the results into a DataSet named
 * "ReportDataSet", keeping the definitions' order. The query text comes from
 * SqlUtils.CreateQueryText, which replaces #name# placeholders with parameter values and throws
 * when a placeholder has no matching parameter. Exceptions from the data provider are not caught
 * here, so they reach the caller.
 */
using System.Collections.Generic;
using System.Data;

using Cyronex.ReportBuilder.Utils;

using MXreport.Types;
using MXreport.Types.CustomReportParameter;
using MXreport.Types.CustomReportXmlElements;

using Cyronex.Utils;
using Cyronex.Utils.Logger;

namespace Cyronex.ReportBuilder
{
    public class SqlDataFactory : IDataFactory
    {
        private IReportDataProvider dataProvider;

        public SqlDataFactory(IReportDataProvider provider)
        {
            dataProvider = provider;
        }

        public DataSet CreateDataSet(ICollection<DatasetTable> tables, ParameterCollection parameters)
        {
            DataSet data = new DataSet("ReportDataSet");
            foreach (DatasetTable table in tables)
            {
                data.Tables.Add(CreateDataTable(table, parameters));
            }
            return data;
        }

        public DataTable CreateDataTable(DatasetTable tableDef, ParameterCollection parameters)
        {
            string query = SqlUtils.CreateQueryText(tableDef, parameters);

            if (CommandLineParser.Instance.ParamExists("debug"))
            {
                Logger.Info($"Sql query to execute:\r\n{query}\r\n");
            }

            var startBlock = Logger.StartBlock();
            DataTable dataTable = dataProvider.ExecuteQuery(query);
            // ReportFactory later looks up data sources by the definition's name, so the table
            // returned by the provider is renamed to that name.
            dataTable.TableName = tableDef.Name;

            Logger.Info(dataTable.Rows.Count.ToString() + " rows read");
            Logger.DoneBlock(startBlock);

            SqlUtils.SaveTableForDebug(dataTable, "table0", query);

            return dataTable;
        }
    }
}
