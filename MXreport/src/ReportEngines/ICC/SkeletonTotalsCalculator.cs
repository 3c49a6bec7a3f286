/*
 * Totals calculator for skeleton views, where each row stands for one fixed time period.
 * Aggregating rows only sets the group's seconds to that period. Passing totals up to a parent
 * adds them when the grouped column is a period of time and otherwise keeps the larger value.
 * Example: atomicPeriod 900 with two child groups gives a parent of 1800 under a time grouping and
 * 900 otherwise.
 */
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.ICC
{
    /// <summary>
    /// Calculates aggregates for "Presence - Duration (Skeleton View)" and "Agent Occupancy - Duration (Skeleton View)"
    /// </summary>
    internal class SkeletonTotalsCalculator : TotalsCalculator
    {
        private long seconds;

        private long atomicPeriod; // length of time counted by each row

        public SkeletonTotalsCalculator(ReportColumn groupedColumn, long atomicPeriod)
            : base(groupedColumn, null)
        {
            this.atomicPeriod = atomicPeriod;
            ClearAll();
        }

        public override void ClearAll()
        {
            seconds = 0L;
            base.ClearAll();
        }

        public override void AggregationCompleted(SmartRow row)
        {
            row["SYS_VALUE"] = seconds;
        }

        public override void CopyValuesToParentGroup(TotalsCalculator dest)
        {
            if (GroupedColumn.Element.IsPeriodOfTime)
            {
                (dest as SkeletonTotalsCalculator).seconds += seconds;
            }
            else
            {
                if (seconds > (dest as SkeletonTotalsCalculator).seconds)
                {
                    (dest as SkeletonTotalsCalculator).seconds = seconds;
                }
            }

        }

        public override void AggregateValues(SmartRow row)
        {
            // Assignment, not addition: several rows in one group still count as a single period.
            seconds = atomicPeriod;
        }

        internal static int UniqueAgentCount = 1;
    }
}
