using MXreport.Types;
using MXreport.Types.CustomReportParameter;
using MXreport.Types.CustomReportXmlElements;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

using Cyronex.Utils.Logger;
using Cyronex.Utils;

namespace Cyronex.ReportBuilder.Utils
{
    public static class SqlUtils
    {
        /// <summary>
        /// Lazy match, so "#a# AND #b#" yields the two names a and b rather than one span.
        /// </summary>
        static Regex ParamRegex = new Regex("#(.*?)#");

        public static string CreateQueryText(DatasetTable tableDef, ParameterCollection parameters)
        {
            string result = tableDef.Sql.Trim();

            // Find all matches in text
            HashSet<String> matches = new HashSet<string>();

            // The set drops duplicates; each name is later replaced at every position in one pass.
            for (Match mIterator = ParamRegex.Match(result); mIterator.Success; mIterator = mIterator.NextMatch())
            {
                string s = mIterator.Value.Substring(1, mIterator.Value.Length - 2);
                matches.Add(s);
            }

            // Build up a list (ultimately a dictionary) of parameters that form a union of all the ones that are in the query
            // and the ones defined in the collection
            AccumulateValuesVisitor visitor = new AccumulateValuesVisitor();
            foreach (KeyValuePair<string, Parameter> pair in parameters.Parameters)
            {
                pair.Value.Accept(visitor);
            }

            // Replace matches in text
            foreach (string s in matches)
            {
                // Every placeholder in the SQL must have a value; parameters the SQL does not use
                // are allowed.
                if (!visitor.Parameters.ContainsKey(s))
                {
                    throw new ReportBuilderException("Cannot find parameter " + s + "!");
                }

                // Values are inserted as their ToString text, so any quoting must already be in
                // the template SQL.
                result = result.Replace("#" + s + "#", visitor.Parameters[s].ToString());
            }

            // Runs after substitution, so ";lt" and ";gt" inside parameter values also become '<'
            // and '>'.
            result = result.Replace(";lt", "<");
            result = result.Replace(";gt", ">");

            return result;
        }

        /// <summary>
        /// This will create an interval within the intial DataTable according to time and date intervals.
        /// Timezone must be applied to DateTimes BEFORE calling that method!!!
        /// </summary>
        /// <param name="table">DataTable to perform intervals on</param>
        /// <param name="startTimeField">The name of column that contains the start of interval <para/>
        /// The columns must be either in dest or src tables!</param>
        /// <param name="endTimeField">The name of column that contains the end of interval</param>
        /// <param name="uniqueDateField">The name of column to allocate unigue date when slices are created</param>
        /// <param name="startDate">Starting date of slices from src table, all times before that moment would be discardeed</param>
        /// <param name="endDate">Ending date of slices from src table</param>
        /// <param name="startTime">Starting time of created slice [0,1,..,23]</param>
        /// <param name="endTime">Ending time of created slice [0,1,..,23]</param>
        public static void MakeTimeSlices(DataTable table, string startTimeField, string endTimeField, string uniqueDateField, 
            DateTime startDate, DateTime endDate, TimeSpan startTime, TimeSpan endTime)
        {
            // Rows are copied to a clone first because the original table is cleared and refilled
            // below. Rows that yield no slice are dropped.
            DataTable tab = table.Clone();

            foreach (DataRow row in table.Rows)
            {
                tab.Rows.Add(row.ItemArray);
            }

            table.Rows.Clear();

            foreach (DataRow row in tab.Rows)
            {
                List<object[]> slices = MakeRowSlice(row, startTimeField, endTimeField, uniqueDateField, startDate, endDate, startTime, endTime);

                if (slices.Count > 0)
                {
                    foreach (object[] obj in slices)
                    {
                        table.Rows.Add(obj);
                    }
                }
            }
        }

        /// <summary>
        /// This will create an interval within the intial object[DataRow] according to time and date intervals.
        /// Timezone must be applied to DateTimes BEFORE calling that method!!!
        /// </summary>
        /// <param name="row">DataRow to perform intervals on</param>
        /// <param name="startTimeField">The name of column that contains the start of interval</param>
        /// <param name="endTimeField">The name of column that contains the end of interval</param>
        /// <param name="uniqueDateField">The name of column to allocate unigue date when slices are created</param>
        /// <param name="startDate">Starting date of slices from src table, all times before that moment would be discardeed</param>
        /// <param name="endDate">Ending date of slices from src table</param>
        /// <param name="startTime">Starting time of created slice</param>
        /// <param name="endTime">Ending time of created slice</param>
        public static List<object[]> MakeRowSlice(System.Data.DataRow row, string startTimeField, string endTimeField, string uniqueDateField, System.DateTime startDate, System.DateTime endDate, System.TimeSpan startTime, System.TimeSpan endTime)
        {
            // Both columns must hold DateTime values; DBNull makes the cast throw.
            DateTime ds = (DateTime)row[startTimeField];
            DateTime de = (DateTime)row[endTimeField];

            List<object[]> slices = new List<object[]>();

            // Walks every day from startDate through endDate inclusive, acting only on days within
            // the session's own dates.
            for (DateTime dt = startDate; dt <= endDate; dt = dt.AddDays(1))
            {
                //dt - current date
                //ds - start of session 
                //de - end of session
                if (dt >= ds.Date && dt <= de.Date)
                {
                    // Example: with a window of 09:00 to 12:00, a session from 08:30 to 17:00
                    // becomes one slice from 09:00 to 12:00. A session from 13:00 to 14:00 on that
                    // day yields none.
                    DateTime si = dt + startTime;
                    DateTime se = dt + endTime;

                    // Later days only start later, so once the session ends before this window no
                    // more slices can follow.
                    if (de < si)
                        break;

                    if (ds <= se)
                    {
                        // Clips the slice to the overlap of the session and the window.
                        DateTime ns = ds < si ? si : ds;
                        DateTime ne = de > se ? se : de;
                        object[] newRow = new object[row.Table.Columns.Count];
                        for (int i = 0; i < row.Table.Columns.Count; i++)
                            newRow[i] = row.ItemArray[i];

                        //row must contain startTimeField and endTimeField datetime fields!
                        newRow[row.Table.Columns[startTimeField].Ordinal] = ns;
                        newRow[row.Table.Columns[endTimeField].Ordinal] = ne;
                        // When a unique date column is given, it gets the slice's own day, so a
                        // multi-day session splits by date.
                        if (!String.IsNullOrEmpty(uniqueDateField))
                            newRow[row.Table.Columns[uniqueDateField].Ordinal] = ns.Date;
                        slices.Add(newRow);
                    }
                }
            }

            return slices;
        }

        public static void SaveTableForDebug(DataTable dt, string name, string selectCommand = "")
        {
            // Debug output only; nothing is written without the debug switch.
            if (CommandLineParser.Instance.ParamExists("debug"))
            {
                if (dt == null) return;
                
                var startBlock = Logger.StartBlock();
                Logger.Info("Name: " + name);

                //somehow in FastReport, couple of report tables save at the same time which provide "file used by another process"
                lock (fileSync)
                {
                    dt.WriteXml(Logger.LogPath + dt.TableName + "-" + name + ".xml");
                    if (!string.IsNullOrEmpty(selectCommand))
                    {
                        // The SQL file is named by table alone, so any later call for the same
                        // table name overwrites it.
                        System.IO.File.WriteAllText(Logger.LogPath + dt.TableName + ".sql", selectCommand);
                    }
                }

                Logger.DoneBlock(startBlock);
            }
        }

        public static void CopyDataTable(DataTable src, DataTable dst)
        {
            // dst is emptied first, then receives every source row in order.
            dst.Clear();
            foreach (DataRow row in src.Rows)
            {
                dst.ImportRow(row);
            }
        }

        /// <summary>
        /// One lock shared by all calls, across tables and threads.
        /// </summary>
        static object fileSync = new object();
    }
}
