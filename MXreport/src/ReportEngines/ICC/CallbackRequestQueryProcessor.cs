namespace MXreport.ReportEngines.ICC
{
    /// <summary>
    /// Processes the callback requests query (one row per request, with SYS_ACB_REQUESTED and
    /// SYS_ACB_COMPLETED), whose counters are summed into the result rows.
    /// </summary>
    internal class CallbackRequestQueryProcessor : ICCQueryProcessor
    {
        internal CallbackRequestQueryProcessor(ReportTemplate template, TimeSliceHelper timeSliceHelper, ICCDataProcessor dataProcessor)
            : base(template, timeSliceHelper, dataProcessor)
        {
        }

        protected override int GetQueryIndex()
        {
            return 3;
        }

        protected override void SubProcess()
        {
            FormatFields(Template, RawData, true, false);
            ProcessColumnExtenders();
            RawData.Sort(Template.GroupedColumns.GetFields());
        }

        internal override string[] GetSystemColumnsToCalc()
        {
            return new[] { Constants.ICC.AcbRequested, Constants.ICC.AcbCompleted };
        }
    }
}
