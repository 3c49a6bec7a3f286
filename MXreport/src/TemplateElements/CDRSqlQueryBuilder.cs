using MXreport.ReportEngines.CDR;

namespace MXreport.TemplateElements
{
    /// <summary>
    /// The CDR statement. Unless the template asks for the sessions that match exactly, the
    /// conditions select whole calls ("cradle to grave") through the query's AltSql, so every
    /// session of a matching call is read.
    /// </summary>
    internal class CDRSqlQueryBuilder : SqlQueryBuilder
    {
        public CDRSqlQueryBuilder(Query query, CDRReportTemplate template) : base(query, template)
        {
        }

        public override string BuildSqlQuery()
        {
            return BuildSqlQuery(((CDRReportTemplate)Template).ExactMatchSessionsOnly ? null : Query.AltSql);
        }
    }
}
