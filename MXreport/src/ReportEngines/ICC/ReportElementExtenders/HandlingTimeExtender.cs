/*
 * Computes average handling time per call direction. FillDataTabelColumns copies SYS_VALUE into a
 * wrap-up column on rows whose presence is wrap-up, and CalculateTotals adds wrap-up from child
 * rows into group rows. PostProcessTable then visits every row and divides talk time, hold time
 * and a direction's share of wrap-up by that direction's call count. Only enabled call directions
 * get a result column and a header cell, while the wrap-up column is always created.
 */
using System.Collections.Generic;
using System.Linq;
using MXreport.ReportDataView;
using System.Data;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    internal class HandlingTimeExtender : ICCBaseExtender, ICallDirectionExtender, ISecondsDisplayFormat
    {
        #region Private members
        private const string HANDLIG_TIME_PREFIX = "HANDLIG_TIME_";
        private const string COLUMN_WRAPUP = "HANDLIG_TIME_WRAPUP";
        private const string COLUMN_INBOUND = "HANDLIG_TIME_INBOUND";
        private const string COLUMN_OUTBOUND = "HANDLIG_TIME_OUTBOUND";
        private const string COLUMN_TOTAL = "HANDLIG_TIME_TOTAL";

        /// <summary>
        /// Only rows whose SYS_PRESENCE equals this value feed the wrap-up column; all other rows
        /// keep its default of 0.
        /// </summary>
        private const int WRAPUP_ID = 8;
        /// <summary>
        /// Maps a direction to its result column; any other direction gives null.
        /// </summary>
        private static string GetColumnName(CallDirection callDirection)
        {
            switch (callDirection)
            {
                case CallDirection.Inbound: return COLUMN_INBOUND;
                case CallDirection.Outbound: return COLUMN_OUTBOUND;
                case CallDirection.Total: return COLUMN_TOTAL;
                default: return null;
            }
        }

        private IEnumerable<CallDirectionItem> SelectedCallDirections
        {
            get { return CallDirections.Where(x => x.Enabled); }
        }

        #endregion

        #region Abstract member realization

        internal override DataColumn[] GetColumnsToCreate()
        {
            List<DataColumn> columns = new List<DataColumn>
            {
                new DataColumn(COLUMN_WRAPUP, typeof(int)){DefaultValue = 0},
            };

            // One float result column per enabled direction, defaulting to 0.
            foreach (CallDirectionItem item in SelectedCallDirections)
            {
                columns.Add(new DataColumn(GetColumnName(item.Direction), typeof(float)){DefaultValue = 0F});
            }

            return columns.ToArray();
        }

        internal override void FillDataTabelColumns(SmartRow r)
        {
            if (r.AsInt("SYS_PRESENCE") == WRAPUP_ID) // AGENT IN WRAPUP
            {
                r[COLUMN_WRAPUP] = r.AsInt("SYS_VALUE");
            }
        }

        internal override void CalculateTotals(SmartRow groupRow, SmartRow childRow)
        {
            // Under either outcome of the ACDGROUP_TAG check, wrap-up is added only from children
            // whose SYS_PURE_AGENT is not 1; pure children leave the group's wrap-up unchanged.
            bool isPure = childRow.AsInt("SYS_PURE_AGENT") == 1;

            if (IsApplicable(groupRow, "ACDGROUP_TAG"))
            {
                if (!isPure) // super role
                {
                    groupRow[COLUMN_WRAPUP] = groupRow.AsInt(COLUMN_WRAPUP) + childRow.AsInt(COLUMN_WRAPUP);
                }
            }
            else if (!isPure)
            {
                groupRow[COLUMN_WRAPUP] = groupRow.AsInt(COLUMN_WRAPUP) + childRow.AsInt(COLUMN_WRAPUP);
            }
        }

        internal override void FinalizeCalculations(SmartRow row)
        {
        }

        /// <summary>
        /// Runs over every table row after aggregation, so each row's averages come from its own
        /// talk, hold and wrap-up values.
        /// </summary>
        internal override void PostProcessTable(SmartTable table)
        {
            foreach (SmartRow row in table.Rows)
            {
                // SYS_TALK_TIME(_IN/_OUT), SYS_HOLD_TIME(_IN/_OUT), COLUMN_WRAPUP

                foreach (CallDirectionItem item in SelectedCallDirections)
                {
                    // Inbound calls are the sum of answered, abandoned, dropped, overflowed and
                    // SYS_ACB_REQUESTED; outbound calls come from SYS_OUTBOUND; total is the sum
                    // of both.
                    int totalCount = row.AsInt("SYS_ANSWERED") + row.AsInt("SYS_ABANDONED") + row.AsInt("SYS_DROPPED") + row.AsInt("SYS_OVERFLOWED") + row.AsInt("SYS_ACB_REQUESTED");
                    int totalOut = row.AsInt("SYS_OUTBOUND");
                    int total = totalCount + totalOut;

                    int count = 0;
                    decimal wrapup = 0M;

                    string talkTimeColumn = "SYS_TALK_TIME";
                    string holdTimeColumn = "SYS_HOLD_TIME";

                    switch (item.Direction)
                    {
                        case CallDirection.Inbound:
                            count = totalCount;
                            talkTimeColumn = "SYS_TALK_TIME_IN";
                            holdTimeColumn = "SYS_HOLD_TIME_IN";
                            if (count != 0)
                            {
                                // Wrap-up is split between directions in proportion to their call
                                // counts, and a nonzero count here also makes total nonzero.
                                // Example: wrap-up 100 with 3 inbound and 1 outbound calls gives
                                // 75 inbound and 25 outbound, while Total keeps all 100.
                                wrapup = row.AsInt(COLUMN_WRAPUP) * ((decimal)totalCount / total);
                            }
                            break;
                        case CallDirection.Outbound:
                            count = totalOut;
                            talkTimeColumn = "SYS_TALK_TIME_OUT";
                            holdTimeColumn = "SYS_HOLD_TIME_OUT";
                            if (count != 0)
                            {
                                wrapup = row.AsInt(COLUMN_WRAPUP) * ((decimal)totalOut / total);
                            }
                            break;
                        case CallDirection.Total:
                            count = total;
                            talkTimeColumn = "SYS_TALK_TIME";
                            holdTimeColumn = "SYS_HOLD_TIME";
                            wrapup = row.AsInt(COLUMN_WRAPUP);
                            break;
                    }

                    if (count != 0)
                    {
                        // Example: inbound talk 200, hold 40 and a wrap-up share of 75 over 3
                        // calls gives 315 / 3 = 105.
                        decimal answerTime = (decimal)(row.AsInt(talkTimeColumn) + row.AsInt(holdTimeColumn)) + wrapup;
                        decimal result = answerTime / count;
                        row[GetColumnName(item.Direction)] = result;
                    }
                    else
                    {
                        // With no calls in that direction the result is 0 rather than a division
                        // by zero.
                        row[GetColumnName(item.Direction)] = 0.0M;
                    }
                }
            }

            // The base processing runs after the averages are written.
            base.PostProcessTable(table);
        }

        internal override void CreateHeaderRows()
        {
            List<ColumnHeaderRow> rows = new List<ColumnHeaderRow>(2);
            for (int i = 0; i < rows.Capacity; i++)
                rows.Add(new ColumnHeaderRow());

            rows[0].AddCell(ReportColumn.DisplayName);

            foreach (CallDirectionItem item in SelectedCallDirections)
            {
                ColumnHeaderCell cell = rows[1].AddCell(item.Title, GetColumnName(item.Direction));
                // Result cells take the same format as a Sum aggregate.
                ApplyCellFormat(cell, AggregateFunction.Sum);
            }

            HeaderRows = rows;
        }

        internal override void SetDefaults()
        {
            SetDefaultCallDirections();
        }

        #endregion

        #region Public propertied
        
        public CallDirectionItemCollection CallDirections
        {
            get { return callDirections; }
            set
            {
                callDirections = value;
                // Assigning null restores the three default directions.
                if (callDirections == null) { SetDefaultCallDirections(); }
            }
        }

        /// <summary>
        /// Set CallDirections to default values.
        /// </summary>
        public void SetDefaultCallDirections()
        {
            if (CallDirections == null)
            {
                CallDirections = new CallDirectionItemCollection();
            }
            CallDirections.Clear();

            // Inbound, Outbound and Total are all enabled by default, and this order is also the
            // order of the result columns and header cells.
            CallDirections.Add(CallDirection.Inbound, true);
            CallDirections.Add(CallDirection.Outbound, true);
            CallDirections.Add(CallDirection.Total, true);
        }

        private CallDirectionItemCollection callDirections = new CallDirectionItemCollection();

        public SecondsDisplayFormat DisplayFormat
        {
            get { return displayFormat; }
            set { displayFormat = value; }
        }

        /// <summary>
        /// Durations are shown as hours, minutes and seconds unless changed to one of the formats
        /// listed below.
        /// </summary>
        private SecondsDisplayFormat displayFormat = SecondsDisplayFormat.HH_MM_SS;

        public IEnumerable<SecondsDisplayFormat> GetSupportedSecondsDisplayFormats()
        {
            return new SecondsDisplayFormat[] {
                    SecondsDisplayFormat.AbsoluteValue,
                    SecondsDisplayFormat.MM_SS,
                    SecondsDisplayFormat.HH_MM,
                    SecondsDisplayFormat.HH_MM_SS
                    };
        }
        #endregion
    }
}
