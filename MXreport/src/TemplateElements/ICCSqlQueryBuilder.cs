using MXreport.ReportEngines.ICC;

namespace MXreport.TemplateElements
{
    /// <summary>
    /// One of the ICC statements (calls, presence, queue size, callback requests): the conditions
    /// apply directly to the rows of each query.
    /// </summary>
    internal class ICCSqlQueryBuilder : SqlQueryBuilder
    {
        public ICCSqlQueryBuilder(Query query, ICCReportTemplate template) : base(query, template)
        {
        }

        public override string BuildSqlQuery()
        {
            return BuildSqlQuery(null);
        }
    }
}
