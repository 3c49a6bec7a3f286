using System.Linq;
using Sys = MXreport.ReportEngines.Constants.ICC;

namespace MXreport.ReportEngines.ICC
{
    /// <summary>
    /// Processes the calls query (one row per call session): derives from DIRECTION, ICC_RESULT,
    /// TALKTIME and HOLDTIME the SYS_ counters and times the extenders read.
    /// </summary>
    internal class CallsQueryProcessor : ICCQueryProcessor
    {
        /// <summary>
        /// The counter of a received call by its ICC_RESULT: 0 none, 1 answered, 2 abandoned,
        /// 3 dropped, 4 overflowed, 5 redirected, 6 ring-no-answer, 7 voice mail, 8 self parked.
        /// </summary>
        private static readonly string[] InboundResults = { null, Sys.Answered, Sys.Abandoned, Sys.Dropped, Sys.Overflowed,
            Sys.Redirected, Sys.RNA, Sys.ToVoiceMail, Sys.SelfParkedCalls };

        /// <summary>
        /// Seconds read from the query, each summed in total and by direction.
        /// </summary>
        private static readonly string[][] Times = {
            new[] { "TALKTIME", Sys.TalkTime, Sys.TalkTimeIn, Sys.TalkTimeOut },
            new[] { "HOLDTIME", Sys.HoldTime, Sys.HoldTimeIn, Sys.HoldTimeOut } };

        internal CallsQueryProcessor(ReportTemplate template, TimeSliceHelper timeSliceHelper, ICCDataProcessor dataProcessor)
            : base(template, timeSliceHelper, dataProcessor)
        {
        }

        protected override int GetQueryIndex()
        {
            return 0;
        }

        protected override void SubProcess()
        {
            foreach (string column in GetSystemColumnsToCalc())
                RawData.AddColumnDef(column, typeof(int), 0);
            // Callback requests come from their own query; calls never are one.
            RawData.AddColumnDef(Sys.AcbRequested, typeof(int), 0);

            foreach (SmartRow row in RawData.Rows)
            {
                // Calls an agent or group placed are outbound; all others were received.
                bool outbound = row.AsInt("DIRECTION") == 2;
                int result = row.AsInt("ICC_RESULT");
                bool answered = result == 1;

                row[outbound ? Sys.OutboundCalls : Sys.InboundCalls] = 1;
                if (outbound && answered)
                    row[Sys.OutboundAnswered] = 1;
                else if (!outbound && result > 0 && result < InboundResults.Length)
                    row[InboundResults[result]] = 1;
                if (answered)
                    row[Sys.TotalAnswered] = 1;

                foreach (string[] time in Times)
                {
                    row[time[1]] = row.AsInt(time[0]);
                    row[outbound ? time[3] : time[2]] = row.AsInt(time[0]);
                }
            }

            FormatFields(Template, RawData, true, false);
            ProcessColumnExtenders();
            RawData.Sort(Template.GroupedColumns.GetFields());
            SaveTableForDebug(RawData, "icc-0-calls");
        }

        internal override string[] GetSystemColumnsToCalc()
        {
            return InboundResults.Skip(1).Concat(Times.SelectMany(t => t.Skip(1)))
                .Concat(new[] { Sys.InboundCalls, Sys.OutboundCalls, Sys.OutboundAnswered, Sys.TotalAnswered }).ToArray();
        }
    }
}
