/*
 * Extends the interval-based talk-time extender so that each enabled call direction (inbound,
 * outbound, total) gets its own set of columns. Every base-class step is run once per enabled
 * direction. Each run gets a column-name builder that appends a direction suffix, so the sets
 * don't collide. The answered flag for a row is taken from the answered-count columns for that
 * direction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Diagnostics;

using FastReport;
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class TalkTimeIntervals : ActionWithinExtender, ICallDirectionExtender
    {
        #region ICallDirectionExtender Members

        /// <summary>
        /// Only entries with Enabled set produce columns, headers or totals.
        /// </summary>
        private CallDirectionItemCollection callDirections = new CallDirectionItemCollection();

        public CallDirectionItemCollection CallDirections
        {
            get { return callDirections; }
            set { callDirections = value; }
        }

        /// <summary>
        /// Defaults enable only Total; inbound and outbound are present but switched off.
        /// </summary>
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

        internal override DataColumn[] GetColumnsToCreate()
        {
            List<DataColumn> dcs = new List<DataColumn>();
            foreach (CallDirectionItem callDir in this.EnabledCallDirections)
            {
                // The base builds the interval columns through the supplied name function, so each
                // direction gets a full, separately named copy.
                dcs.AddRange(GetColumnsToCreate((i, f)=>GetDataColumnName(i, f, callDir.Direction)));
            }
            return dcs.ToArray();
        }

        protected  string GetDataColumnName(int intervalIndex, AggregateFunction aggrFunc, CallDirection direction)
        {
            // For example, interval 2 in the inbound direction is named GetColumnName(2, f)
            // followed by "_Direction_Inbound".
            return GetColumnName(intervalIndex, aggrFunc) + GetColumnPostfix(direction);
        }


        private string GetColumnPostfix(CallDirection direction)
        {
            return "_Direction_" + direction.ToString();
        }

        private IEnumerable<CallDirectionItem> EnabledCallDirections
        {
            get { return CallDirections.Where(x => x.Enabled); }
        }

        internal override void FillDataTabelColumns(SmartRow r)
        {
            foreach (CallDirectionItem callDir in EnabledCallDirections)
            {
                // Total counts a call as answered when the inbound and outbound answered counts
                // add up to more than zero.
                bool answered = false;

                switch (callDir.Direction)
                {
                    case CallDirection.Inbound:
                        answered = r.AsInt("SYS_ANSWERED") > 0;
                        break;
                    case CallDirection.Outbound:
                        answered = r.AsInt("SYS_OUTBOUND_ANSWERED") > 0;
                        break;
                    case CallDirection.Total:
                        answered = r.AsInt("SYS_ANSWERED") + r.AsInt("SYS_OUTBOUND_ANSWERED") > 0;
                        break;
                    default:
                        Debug.Assert(false, String.Format("Unkown call direction: " + callDir.Direction.ToString()));
                        break;
                }

                FillIntervalColumns(r, answered, (i, f) => GetDataColumnName(i, f, callDir.Direction));             
            }
        }

        internal override void CreateHeaderRows()
        {
            // Row 0 holds the column title, row 1 the direction titles, and rows 2 to 3 are filled
            // by the base interval header builder.
            List<ColumnHeaderRow> hr = new List<ColumnHeaderRow>(4);
            for (int i = 0; i < hr.Capacity; i++)
            {
                hr.Add(new ColumnHeaderRow());
            }
            // ShrinkHeaderRows runs after all directions are added, so unused rows can be
            // collapsed.
            hr[0].AddCell(this.ReportColumn.DisplayName);

            foreach (CallDirectionItem callDir in this.EnabledCallDirections)
            {
                // Each direction's title cell is added before its interval headers, keeping each
                // title above its own columns.
                hr[1].AddCell(callDir.Title);
                CreateIntervalHeaderRows(hr, 2, (i, f) => GetDataColumnName(i, f, callDir.Direction));
            }
            AbstractAggregationExtender.ShrinkHeaderRows(hr);
            this.HeaderRows = hr;
        }

        /// <summary>
        /// Directions are reset before the base defaults are applied.
        /// </summary>
        internal override void SetDefaults()
        {
            SetDefaultCallDirections();
            base.SetDefaults();
        }

        internal override void CalculateTotals(SmartRow groupRow, SmartRow childRow)
        {
            foreach (CallDirectionItem callDir in this.EnabledCallDirections)
            {
                CalculateIntervalTotals(groupRow, childRow, (i, f) => GetDataColumnName(i, f, callDir.Direction) );
            }
        }

        internal override void FinalizeCalculations(SmartRow row)
        {
            foreach (CallDirectionItem callDir in this.EnabledCallDirections)
            {
                // No default case here: an unknown direction finalizes with an answered count of
                // 0.
                int answered = 0;
                switch (callDir.Direction)
                {
                    case CallDirection.Inbound:
                        answered = row.AsInt("SYS_ANSWERED");
                        break;
                    case CallDirection.Outbound:
                        answered = row.AsInt("SYS_OUTBOUND_ANSWERED");
                        break;
                    case CallDirection.Total:
                        answered = row.AsInt("SYS_ANSWERED") + row.AsInt("SYS_OUTBOUND_ANSWERED");
                        break;
                }

                FinalizeIntervalCalculations(row, answered, (i, f) => GetDataColumnName(i, f, callDir.Direction));
            }
        }

        /// <summary>
        /// Both serialization methods only call the base, so the call-direction settings are
        /// handled there or not at all.
        /// </summary>
        internal override bool FromXElement(XElement xProperties)
        {
            return base.FromXElement(xProperties);
        }

        internal override System.Xml.Linq.XElement ToXElement()
        {
            return base.ToXElement();
        }

    }
}
