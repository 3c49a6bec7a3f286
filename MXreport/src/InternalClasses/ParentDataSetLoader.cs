using System.Data;
using System.Globalization;
using MXreport.ReportEngines;
using MXreport.Types.CustomReportParameter;

namespace MXreport.InternalClasses
{
	/// <summary>
	/// Gives a custom report the data or the calls query of its parent ICC template, with the
	/// report's date and time span applied to the template's global date and time frame.
	/// </summary>
	static class ParentDataSetLoader
	{
		/// <summary>
		/// Returns null when the parent's data cannot be retrieved; otherwise the dataset is the
		/// one the engine filled.
		/// </summary>
		public static DataSet GetParentDataset(ParameterCollection parameters, string parentTemplatePath)
		{
			var template = LoadTemplate(parameters, parentTemplatePath);
			var engine = template.ReportType.CreateReportEngine();
			return new ReportBuilder(template, engine).RetrieveDataFromDB() ? engine.DataSet : null;
		}

		public static string GetParentSqlQuery(ParameterCollection parameters, string parentTemplatePath)
		{
			var template = LoadTemplate(parameters, parentTemplatePath);
			// The template is prepared as for a run before its queries are built.
			template.BeforeReportGeneration();
			// Only the first of the queries the template builds is returned.
			return template.BuildSqlQueries()[0];
		}

		static ReportTemplate LoadTemplate(ParameterCollection parameters, string path)
		{
			var template = ReportTemplate.CreateFromFile(path, GD.Instance.Schema);
			Parameter p;
			var dateClause = template.Conditions.GetGlobalDateFrameClause();
			// A missing clause, a missing parameter or a parameter of another type leaves the
			// template's own frame as it is.
			if (dateClause != null && parameters.Parameters.TryGetValue(ParameterCollectionConstants.ReportDateSpan, out p) && p is DateSpanParameter)
			{
				var span = (DateSpanParameter)p;
				SetBetween(dateClause, span.StartDate, span.EndDate);
			}
			var timeClause = template.Conditions.GetGlobalTimeFrameClause();
			if (timeClause != null && parameters.Parameters.TryGetValue(ParameterCollectionConstants.ReportTimeSpan, out p) && p is TimeSpanParameter)
			{
				var span = (TimeSpanParameter)p;
				SetBetween(timeClause, span.StartTime, span.EndTime);
			}
			return template;
		}

		static void SetBetween(TemplateElements.ConditionClause clause, System.DateTime start, System.DateTime end)
		{
			clause.Operator = clause.Element.Type.Operators.FindByName("between");
			// Cleared first so "between" gets exactly two values, start then end.
			clause.Values.Clear();
			// The invariant sortable pattern (yyyy'-'MM'-'dd'T'HH':'mm':'ss) keeps the values the
			// same under any culture.
			clause.Values.Add(start.ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern));
			clause.Values.Add(end.ToString(DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern));
		}
	}
}
