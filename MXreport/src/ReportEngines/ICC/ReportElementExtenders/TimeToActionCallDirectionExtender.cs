/*
 * Splits the time-to-action aggregates (from TimeToActionExtender) by call direction. For each
 * enabled direction it creates columns, headers, per-row values, group totals and final values.
 * Each uses a column name ending in "_Direction_" plus the direction. A row contributes to a
 * direction only when its action count is positive and its inbound or outbound flag matches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Diagnostics;

using FastReport;
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class TimeToActionCallDirectionExtender : TimeToActionExtender, ICallDirectionExtender
    {
        #region ICallDirectionExtender Members
        
        /// <summary>
        /// Starts null. SetDefaultCallDirections creates it, and it must be set before any method
        /// that reads EnabledCallDirections runs.
        /// </summary>
        public CallDirectionItemCollection CallDirections { get; set; }

        /// <summary>
        /// Base defaults are applied first, then the directions are reset so only Total is enabled.
        /// </summary>
        internal override void SetDefaults()
        {
            base.SetDefaults();
            SetDefaultCallDirections();
        }

        public void SetDefaultCallDirections()
        {
            if (this.CallDirections == null)
            {
                this.CallDirections = new CallDirectionItemCollection();
            }
            this.CallDirections.Clear();

            CallDirections.Add(CallDirection.Inbound, false);
            CallDirections.Add(CallDirection.Outbound, false);
            CallDirections.Add(CallDirection.Total, true);
        }
        #endregion

        private IEnumerable<CallDirectionItem> EnabledCallDirections
        {
            get { return CallDirections.Where(x => x.Enabled); }
        }
        
        internal override DataColumn[] GetColumnsToCreate()
        {
            List<DataColumn> dcs = new List<DataColumn>();
            foreach (CallDirectionItem callDir in this.EnabledCallDirections)
            {
                // The base aggregate columns are created once per enabled direction, each set
                // named through the direction-aware builder.
                dcs.AddRange(GetAggregateTimeColumnsToCreate(f => GetDataColumnName(f, callDir.Direction)));
            }
            return dcs.ToArray();
        }

        protected string GetDataColumnName(AggregateFunction aggrFunc, CallDirection direction)
        {
            // For example, for a given function f and Outbound, the name is the base name for f
            // followed by "_Direction_Outbound".
            return GetDataColumnName(aggrFunc) 
                + "_Direction_" + direction.ToString();
        }
        
        internal override void CreateHeaderRows()
        {
            // Three rows hold the title, the direction titles and the aggregate headers (from row
            // 2). Any rows left unused are removed by ShrinkHeaderRows.
            List<ColumnHeaderRow> hr = new List<ColumnHeaderRow>(3);
            for (int i = 0; i < hr.Capacity; i++)
            {
                hr.Add(new ColumnHeaderRow());
            }
            hr[0].AddCell(this.ReportColumn.DisplayName);
            foreach (CallDirectionItem callDir in this.EnabledCallDirections)
            {
                hr[1].AddCell(callDir.Title);

                CreateAggregationHeaderRows(hr, 2, f => GetDataColumnName(f, callDir.Direction));
            }
            AbstractAggregationExtender.ShrinkHeaderRows(hr);
            this.HeaderRows = hr;
        }

        internal override void FillDataTabelColumns(SmartRow r)
        {
            foreach (CallDirectionItem callDir in this.EnabledCallDirections)
            {
                // The row first needs a positive value in the action column. Each direction then
                // also needs its own direction flag.
                bool answered = r.AsInt(this.ActionColumnName) > 0;

                switch (callDir.Direction)
                {
                    case CallDirection.Inbound:
                        answered = answered && r.AsInt("SYS_INBOUND") > 0;
                        break;
                    case CallDirection.Outbound:
                        answered = answered && r.AsInt("SYS_OUTBOUND") > 0;
                        break;
                    case CallDirection.Total:
                        // Total accepts a row flagged as either inbound or outbound.
                        answered = answered && 
                            (r.AsInt("SYS_INBOUND") > 0 || r.AsInt("SYS_OUTBOUND") > 0);
                        break;
                    default:
                        Debug.Assert(false, String.Format("Unkown call direction: " + callDir.Direction.ToString()));
                        break;
                }

                // Rows that don't qualify leave the direction's aggregate cells unfilled.
                if (answered)
                {
                    FillAggregateTimeColumns(r, f => GetDataColumnName(f, callDir.Direction));
                }
            }
        }

        internal override void CalculateTotals(SmartRow groupRow, SmartRow childRow)
        {
            foreach (CallDirectionItem callDir in this.EnabledCallDirections)
            {
                CalculateAggregateTimeTotals(groupRow, childRow, f => GetDataColumnName(f, callDir.Direction));
            }
        }

        internal override void FinalizeCalculations(SmartRow row)
        {
            foreach (CallDirectionItem callDir in this.EnabledCallDirections)
            {
                // This call count goes to the base finalize step for the direction. It stays 0 for
                // a direction not listed in the switch.
                float calls = 0;
                switch (callDir.Direction)
                {
                    case CallDirection.Inbound:
                        calls = row.AsFloat("SYS_ANSWERED");
                        break;
                    case CallDirection.Outbound:
                        calls = row.AsFloat("SYS_OUTBOUND_ANSWERED");
                        break;
                    case CallDirection.Total:
                        // Total reads its own SYS_ANSWERED_TOTAL column instead of adding the
                        // inbound and outbound answered counts.
                        calls = row.AsFloat("SYS_ANSWERED_TOTAL");
                        break;
                }
                FinilizeAggregateTimeCalculations(row, calls, f => GetDataColumnName(f, callDir.Direction));
            }
        }     
    }
}
