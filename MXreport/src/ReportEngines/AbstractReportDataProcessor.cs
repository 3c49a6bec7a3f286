/*
 * Base class for data processors attached to a report engine: subclasses implement ProcessData and
 * RefreshColumns and use the shared helpers here to load query results and register tables.
 * OpenSmartTable runs a MySQL adapter's select asynchronously while holding the connection
 * manager's database mutex, polls the engine's Cancelled flag, and copies the reader into a
 * SmartTable with de-duplicated column names. AddTableToDataSet puts a table into the engine's
 * DataSet under a given name. FormatFields adds or rewrites display columns from the template's
 * dictionaries and display formats. The SaveTableForDebug overloads dump tables, schema and SQL
 * text to the log folder only in debug mode.
 */
using FastReport;
using MXreport.DisplayFormats;
using MXreport.TemplateElements;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Linq;
using Cyronex.FRUtils;
using Cyronex.Utils.Logger;

namespace MXreport.ReportEngines
{
    abstract class AbstractReportDataProcessor : IReportDataProcessor
    {
        /// <summary>
        /// Static lock shared by all processor instances, so that debug dumps from parallel work
        /// never write their .xml, .xsd and .sql files at the same time.
        /// </summary>
        private static readonly object fileSync = new object();

        protected delegate object FunctionTwoParams(object A, object B);

        #region Public virtual methods

        public abstract bool ProcessData(DbDataAdapter[] dataAdapter);

        public abstract bool RefreshColumns(ReportColumn[] columnsToRefresh);



        /// <summary>
        /// An existing table with the same name is removed first, because DataTableCollection
        /// throws on duplicate names. The caller's table is renamed in place and ends up owned by
        /// the engine's DataSet.
        /// </summary>
        protected void AddTableToDataSet(DataTable t, string name, bool saveTableForDebug)
        {
            if (DataSet.Tables.IndexOf(name) != -1)
            {
                DataSet.Tables.Remove(name);
            }
            t.TableName = name;
            DataSet.Tables.Add(t);
            if (saveTableForDebug)
            {
                SaveTableForDebug(t, name);
            }
        }

        protected void AddTableToDataSet(SmartTable t, string name, bool saveTableForDebug = false)
        {
            // Registers a DataTable built from t by CreateDataTable rather than t itself; debug
            // saving stays off unless the caller asks for it.
            AddTableToDataSet(t.CreateDataTable(), name, saveTableForDebug);
        }

        #region Methods for debugging

        /// <summary>
        /// Saves SmartTable containig `rows` to file
        /// </summary>
        internal static void SaveTableForDebug(SmartTable data, IEnumerable<SmartRow> rows, string name, DbDataAdapter dataAdapter = null, bool saveSchema = true)
        {
            // The debug check comes before cloning so that non-debug runs skip the copy and the
            // conversion.
            if (!GD.IsDebugMode)
                return;
            // Builds a copy with Clone and appends the given rows to it, so the dump shows just
            // those rows under the source table's columns.
            SmartTable t = data.Clone();
            t.Rows.AddRange(rows);
            SaveTableForDebug(t.CreateDataTable(), name, dataAdapter, saveSchema);
        }

        /// <summary>
        /// Saves SmartTable to file
        /// </summary>
        internal static void SaveTableForDebug(SmartTable dt, string name, DbDataAdapter dataAdapter = null, bool saveSchema = true)
        {
            if (!GD.IsDebugMode)
                return;
            SaveTableForDebug(dt.CreateDataTable(), name, dataAdapter, saveSchema);
        }

        //saves data to disk if in debug mode
        internal static void SaveTableForDebug(DataTable dt, string name, DbDataAdapter dataAdapter = null, bool saveSchema = true)
        {
            if (!GD.IsDebugMode)
                return;
            // A null table is ignored without logging anything.
            if (dt is null)
                return;
            var sec = Logger.StartBlock();
            Logger.Info("Name: " + name);
            lock (fileSync)
            {
                // File names are built from name as LogPath + name + extension, so LogPath must
                // end with a separator, and a later dump with the same name overwrites the earlier
                // files.
                dt.TableName = name;
                dt.WriteXml(Logger.LogPath + dt.TableName + ".xml");
                // A failing schema write does not stop the dump: any partial .xsd is deleted, and
                // errors from that delete are ignored too.
                try
                {
                    if (saveSchema)
                        dt.WriteXmlSchema(Logger.LogPath + dt.TableName + ".xsd");
                }
                catch
                {
                    try
                    {
                        File.Delete(Logger.LogPath + dt.TableName + ".xsd");
                    }
                    catch
                    { }
                }
                // The query text is saved only when an adapter with a select command was passed.
                if (dataAdapter != null && dataAdapter.SelectCommand != null)
                {
                    File.WriteAllText(Logger.LogPath + dt.TableName + ".sql", dataAdapter.SelectCommand.CommandText);
                }
            }
            Logger.DoneBlock(sec);
        }

        internal static void FormatFields(ReportTemplate template, SmartTable table, bool preprocessDataOnly, bool decodeDictionary)
        {
            FormatFields(template, table, preprocessDataOnly, decodeDictionary, null);
        }

        /// <summary>
        /// Walks the columns from last to first, so display columns appended during the loop are
        /// never visited. A column is skipped when its element is in ignoreElements, has no element
        /// or template column, or has neither a dictionary nor a display format.
        /// </summary>
        internal static void FormatFields(ReportTemplate Template, SmartTable table, bool preprocessDataOnly, bool decodeDictionary, Element[] ignoreElements)
        {
            Logger.Info($"Formatting fields for display");
            for (int i = table.Columns.Count - 1; i >= 0; i--)
            {
                string numberFormat;
                // numberFormat receives the suffix stripped from summary column names; it is
                // appended to the new display column's name, so each summary column gets its own
                // display column.
                string columnName = AggregateFunction.UndecorateSummaryColumnName(table.Columns[i].ColumnName, out numberFormat);
                Element el = Template.ReportType.FindElementByAlias(columnName);
                if (ignoreElements != null && ignoreElements.Contains(el))
                    continue;
                ReportColumn column = Template.AllColumns.FindColumnByElement(el);
                if (column == null || el == null)//column was removed manually
                    continue;
                if (el.Type.Dictionary.Count == 0 && column.DisplayFormat == DisplayFormat.None)
                    continue;
                Logger.Info($"Formatting field:  {column.Name}\t Format: {column.DisplayFormat.ToString()}");
                // With preprocessDataOnly, index stays -1 and no display column is added. A
                // dictionary column then falls to the format branch, and only there is its value
                // preprocessed in place.
                int index = -1;
                if (!preprocessDataOnly)
                {
                    table.Columns.Add(new DataColumn(el.DisplayColumnAlias + numberFormat, typeof(string)));
                    index = table.Columns.Count - 1;
                }
                if (el.Type.Dictionary.Count > 0 && index != -1)
                {
                    foreach (SmartRow row in table.Rows)
                    {
                        // Values are decoded through the dictionary only when decodeDictionary is
                        // set and the column has no number-format suffix; otherwise the raw
                        // value's string form is copied.
                        row[index] = decodeDictionary && string.IsNullOrEmpty(numberFormat) ? el.Type.Dictionary.Decode(row[i].ToString()) : row[i].ToString();
                    }
                }
                else if (column.DisplayFormat != DisplayFormat.None)
                {
                    foreach (SmartRow row in table.Rows)
                    {
                        object value = row[i];
                        // PreprocessData may replace the value through ref, and the source cell is
                        // overwritten only when it returns true. The display text is formatted
                        // from the possibly updated value.
                        if (DisplayFormatManager.PreprocessData(ref value, column.DisplayFormat))
                            row[i] = value;
                        if (index != -1)
                            row[index] = DisplayFormatManager.Format(value, column.DisplayFormat);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns colName if it is free, otherwise colName_1, colName_2 and so on; for example, if
        /// Id and Id_1 exist, Id_2 is returned. After 255 tries colName_255 is returned whether or
        /// not it is taken.
        /// </summary>
        private string GetUniqueColumnName(SmartTable table, string colName)
        {
            var result = colName;

            for (int i = 0; table.Columns.IndexOf(result) != -1 && i < 255; i++)
            {
                result = $"{colName}_{i + 1}";
            }
            return result;
        }

        #endregion

        #region Protected utility methods

        /// <summary>
        /// Only MySqlDataAdapter is handled. Any other adapter trips a Debug.Assert and returns
        /// null, so callers must allow for null.
        /// </summary>
        internal SmartTable OpenSmartTable(DbDataAdapter dataAdapter)
        {
            Logger.Log();
            if (dataAdapter is MySql.Data.MySqlClient.MySqlDataAdapter myDataAdapter)
            {
                // The MX connection's database mutex is held across the whole query and read, and
                // the outer finally releases it on success, cancellation or error.
                GD.Instance.ConnectionManager.DbMutexLock(GD.Instance.ConnectionManager.MxConnection);
                var sec = Logger.StartBlock();

                try
                {
                    var cmd = myDataAdapter;
                    var cancel = cmd.SelectCommand.BeginExecuteReader();
                    // Polling every 100 ms lets a cancellation stop the wait; it cancels the
                    // query, ends and closes the pending reader, then throws CanceledException.
                    while (cancel.IsCompleted == false)
                    {
                        if (Engine.Cancelled)
                        {
                            try
                            {
                                cmd.SelectCommand.Cancel();
                                // Errors while cancelling or ending the reader are swallowed, so
                                // the caller always sees CanceledException.
                                cmd.SelectCommand.EndExecuteReader(cancel)?.Close();
                            }
                            catch
                            { }
                            throw new CanceledException();
                        }
                        Thread.Sleep(100);
                    }

                    // The reader returned here is closed in the inner finally even if building the
                    // table fails.
                    var res = cmd.SelectCommand.EndExecuteReader(cancel);
                    try
                    {
                        Logger.Info($"Query executed successfully");

                        SmartTable result = new SmartTable();
                        // Columns follow the reader's schema order with each entry's ColumnName
                        // and DataType. Duplicate names, for example from joins, get suffixes so
                        // that column positions still match the reader's ordinals.
                        foreach (DataRow row in res.GetSchemaTable().Rows)
                        {
                            string uniqueName = GetUniqueColumnName(result, (string)row["ColumnName"]);
                            result.Columns.Add(uniqueName, (Type)row["DataType"]);
                        }
                        // A single buffer sized to the column count is refilled by GetValues for
                        // each row and passed to Rows.Add; the counter only feeds the log line.
                        object[] vals = new object[result.Columns.Count];
                        uint count = 0;
                        while (res.Read())
                        {
                            count++;
                            res.GetValues(vals);
                            result.Rows.Add(vals);
                        }
                        Logger.Info("Data loaded to internal table. " + count + " rows read");
                        return result;
                    }
                    finally
                    {
                        res.Close();
                    }
                }
                finally
                {
                    Logger.DoneBlock(sec);
                    GD.Instance.ConnectionManager.DbMutexRelease(GD.Instance.ConnectionManager.MxConnection);
                }

            }
            else
            {
                Debug.Assert(false, "Database is not supported");
                return null;
            }
        }

        #endregion


        #region Properties

        /// <summary>
        /// Set by AbstractReportEngine when it creates the processor. DataSet, Template and Report
        /// read through Engine on each access, so they throw NullReferenceException until it is
        /// set.
        /// </summary>
        public IReportEngine Engine { get; set; }

        public DataSet DataSet => Engine.DataSet;

        protected ReportTemplate Template => Engine.Template;

        protected Report Report => Engine.Report;

        #endregion
    }
}
