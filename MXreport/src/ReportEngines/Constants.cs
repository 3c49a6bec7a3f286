using System;
using System.Linq;
using MXreport.ReportEngines.CDR;
using MXreport.ReportEngines.ICC;
using DataTable = System.Data.DataTable;

namespace MXreport.ReportEngines
{
    /// <summary>
    /// Thrown to abort an operation the user cancelled.
    /// </summary>
    class CanceledException : Exception
    {
        public CanceledException()
            : base("Operation was cancelled by user")
        {
        }
    }

    /// <summary>
    /// constants for report engine. They're used in various calculations.
    /// </summary>
    static class Constants
    {
        // columns calculated on the fly
        public const string NestedLevel = "SYS_LEVEL";              // nested level (used for CDR drill-down)
        /// <summary>
        /// Names starting with SYS_ are columns added by the engine, not read from the database.
        /// </summary>
        public const string RowId = "SYS_ROW_ID";                   // guess what... row id
        public const string StartTime = "SYS_START_TIME";           // start time of a row (depends on a report type)
        /// <summary>
        /// ConnectTime is StartTime plus ring time.
        /// </summary>
        public const string ConnectTime = "SYS_CONNECT_TIME";       // connect time of a call which is StartTime + RingTime 
        public const string EndTime = "SYS_END_TIME";               // end time of a row (depends on a report type)
        public const string Value = "SYS_VALUE";                    // value per row (in case we've got amount, we'll use instead of 1)
        public const string Date = "SYS_DATE";                      // start date of the session
        /// <summary>
        /// PeriodStart and PeriodEnd hold DateTime ticks as long values, not DateTime.
        /// </summary>
        public const string PeriodStart = "SYS_START_PRESENCE";     // start time (in ticks)
        public const string PeriodEnd = "SYS_END_PRESENCE";         // end time (in ticks)
        public const string NotApplicableTag = "__n/a";             // tag for report start datetime/end datetime, only for CDR type report.
        /// <summary>
        /// One tick is 100 ns, so a second is 10,000,000 ticks.
        /// </summary>
        public const long TicksInSecond = 10000000;
        /// <summary>
        /// 86400 seconds.
        /// </summary>
        public static readonly long SecondsPerDay = (int)TimeSpan.FromDays(1).TotalSeconds;

        /// <summary>
        /// system columns for reports of a CDR type
        /// </summary>
        public struct CDR
        {
            /// <summary>
            /// call id field in cdr table
            /// </summary>
            public const string CallId = "CALLID";

            /// <summary>
            /// session id of both sides
            /// </summary>
            public const string SessionId = "SESSIONID";

            /// <summary>
            /// Column names in this struct must match the cdr table fields.
            /// </summary>
            public const string TerminationCode = "TERMINATIONREASONCODE";

            /// <summary>
            /// session id name this session was transferred from
            /// </summary>
            public const string TransferedFrom = "SESSIONIDTRANSFEREDFROM";

            /// <summary>
            /// session id name this session was transferred to
            /// </summary>
            public const string TransferedTo = "SESSIONIDTRANSFEREDTO";

            /// <summary>
            /// Call type field in cdr table
            /// </summary>
            public const string ServiceType = "SERVICE_TYPE";

            /// <summary>
            /// Call answered field in cdr table
            /// </summary>
            public const string Answered = "ANSWERED";

            /// <summary>
            /// Call direction field in cdr table
            /// </summary>
            public const string Direction = "DIRECTION";

            /// <summary>
            /// Call answered field in cdr_stats_call table
            /// </summary>
            public const string CallAnswered = "CALLSTATS_ANSWERED";

            /// <summary>
            /// row type - may contain zero rows (single row), few rows (master row and master row), or few rows (master-detail row)
            /// </summary>
            public const string RowType = "SYS_ROWTYPE";

            /// <summary>
            /// session number. each contains only a distinctive sessions by their ids
            /// </summary>
            public const string SessionNum = "SYS_SESSION_NUM";

            /// <summary>
            /// footer label of a row. Contains field values used when we merge few rows about the same data (only for
            /// non-terminating session ids)
            /// </summary>
            public const string FooterLabel = "SYS_FOOTERLABEL";

            /// <summary>
            /// session id of a master rows in detail-master report type
            /// </summary>
            public const string MasterId = "SYS_MASTER_ID";

            /// <summary>
            /// Holds the merge state of a row when rows about the same session are combined.
            /// </summary>
            public const string MergeStatus = "SYS_MERGE_STATUS";

            /// <summary>
            /// start row index existing in detail table containing merged rows
            /// </summary>
            public const string DetailRowIndex = "SYS_DETAIL_ROW_INDEX";

            /// <summary>
            /// name of the master merged table (no detailed rows)
            /// </summary>
            public const string MasterTable = "master";

            /// <summary>
            /// name of the detail merged table (no master rows)
            /// </summary>
            public const string DetailsTable = "detail";

            /// <summary>
            /// name of the chart table (master-detail rows merged to display charts and calculate summary based on this data)
            /// </summary>
            public const string ChartTable = "chart";
        }

        /// <summary>
        /// system columns for reports of a ICC type
        /// </summary>
        public struct ICC
        {
            /// <summary>
            /// Column names for ICC (contact-center) reports; SYS_ names are computed per row.
            /// </summary>
            public const string PresenceBasicType = "SYS_PRESENCE";
            public const string PresenceId = "SYS_PRESENCE_ID";
            public const string UserId = "SYS_USER_ID";
            public const string GroupId = "SYS_GROUP_ID";

            public const string PureAgent = "SYS_PURE_AGENT"; 

            public const string TalkTime = "SYS_TALK_TIME";
            public const string TalkTimeIn = "SYS_TALK_TIME_IN";
            public const string TalkTimeOut = "SYS_TALK_TIME_OUT";
            public const string HoldTime = "SYS_HOLD_TIME";
            public const string HoldTimeIn = "SYS_HOLD_TIME_IN";
            public const string HoldTimeOut = "SYS_HOLD_TIME_OUT";
            public const string HoldCount = "SYS_HOLD_COUNT";
            public const string HoldCountIn = "SYS_HOLD_COUNT_IN";
            public const string HoldCountOut = "SYS_HOLD_COUNT_OUT";
            public const string AgentCount = "SYS_AGENT_COUNT";
            public const string Answered = "SYS_ANSWERED";
            public const string OutboundAnswered = "SYS_OUTBOUND_ANSWERED";
            public const string TotalAnswered = "SYS_ANSWERED_TOTAL";
            public const string Abandoned = "SYS_ABANDONED";
            public const string Redirected = "SYS_REDIRECTED";
            public const string Overflowed = "SYS_OVERFLOWED";
            public const string OverflowedOnly = "SYS_OVERFLOWED_ONLY";
            public const string InboundCalls = "SYS_INBOUND";
            public const string OutboundCalls = "SYS_OUTBOUND";
            public const string TimeToAnswer = "SYS_TIME_TO_ANSWER";
            public const string TimeToAnswerQueue = "SYS_TIME_TO_ANSWERQ";
            public const string TimeToAbandon = "SYS_TIME_TO_ABANDON";

            /// <summary>
            /// name of the Grand total row  
            /// </summary>
            public const string GrandTotal = "GRAND_TOTAL";

            /// <summary>
            /// name of the ACDGROUP element. Used to mark rows that are valuable on a group level
            /// </summary>
            public const string ACDGroupTag = "ACDGROUP_TAG";

            /// <summary>
            /// name of a raw element. Used to mark rows that are valuable on an agent level
            /// </summary>
            public const string AgentTag = "AGENT_TAG";

            public const string Dropped = "SYS_DROPPED";

            public const string RNA = "SYS_RNA";

            public const string RecipientFullName = "RECIPIENT_FULLNAME";

            public const string SelfParkedCalls = "SYS_SELF_PARKED";

            public const string ToVoiceMail = "SYS_TO_VM";

            public const string AcbRequested = "SYS_ACB_REQUESTED";

            public const string AcbCompleted = "SYS_ACB_COMPLETED";
            
            /// <summary>
            /// Presence element names used to classify agent presence states.
            /// </summary>
            public const string OnCallElement = "PRESENCE_ON_THE_PHONE";
            public const string NotAvailElement = "PRESENCE_NOT_AVAILBALE";
            public const string AvailElement = "PRESENCE_IDLE";
            public const string LoggedOutElement = "PRESENCE_OFFLINE";

            public const string TableName = "icc";

            public const string QueueSize = "QUEUESIZE";

            /// <summary>
            /// Min, max and average are derived from the QUEUESIZE column.
            /// </summary>
            public const string QueueMin = "SYS_QUEUESIZE_MIN";
            public const string QueueMax = "SYS_QUEUESIZE_MAX";
            public const string QueueAvg = "SYS_QUEUESIZE_AVG";

            public const string TimeSliceMonth = "TIME_SLICES_Month";
        }
    }
}
