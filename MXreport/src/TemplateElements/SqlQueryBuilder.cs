using System.Collections.Generic;
using System.Linq;
using Cyronex.Utils;

namespace MXreport.TemplateElements
{
    /// <summary>
    /// Builds the statement of one query of a report type for a template: Query.Sql with its
    /// placeholders filled (their meaning is described at the top of data/db-schema.xml).
    /// </summary>
    public abstract class SqlQueryBuilder
    {
        protected Query Query { get; }
        protected ReportTemplate Template { get; }

        protected SqlQueryBuilder(Query query, ReportTemplate template)
        {
            Query = query;
            Template = template;
        }

        public abstract string BuildSqlQuery();

        /// <summary>
        /// The template's columns of this query go into #columns#, the subqueries their table aliases
        /// need into #tables#, and the condition groups into #conditions#. With a filter (a statement
        /// with #tables# and #conditions# of its own), the conditions select through it instead, so
        /// their tables are joined there rather than in the main statement.
        /// </summary>
        protected string BuildSqlQuery(string filterSql)
        {
            int queryIndex = Template.ReportType.Queries.IndexOf(Query);
            List<Element> columns = Template.GetGroupedElementsForQuery(queryIndex)
                .Concat(Template.GetPlainElementsForQuery(queryIndex)).ToList();
            // A plain column's footers aggregate its call element, which is selected with it.
            columns.AddRange(columns.Where(e => e.CallElement != null).Select(e => e.CallElement).ToList());

            var conditionElements = new List<Element>();
            string conditions = GetGroupsSql(Template.Conditions, conditionElements);

            var tables = new List<string>();
            if (!string.IsNullOrEmpty(Query.IncludedTables))
                tables.AddRange(Query.IncludedTables.Split(',').Select(t => t.Trim()));
            columns.ForEach(e => e.FillTablesFromAliases(tables));

            if (conditions.Length == 0)
                conditions = "1 = 1";
            else if (string.IsNullOrEmpty(filterSql))
                conditionElements.ForEach(e => e.FillTablesFromAliases(tables));
            else
            {
                var conditionTables = new List<string>();
                conditionElements.ForEach(e => e.FillTablesFromAliases(conditionTables));
                conditions = filterSql.Replace("#tables#", GetTablesSql(conditionTables)).Replace("#conditions#", conditions);
            }

            // A column whose alias the statement already selects (the fixed system columns) is not
            // selected twice.
            string selection = string.Empty;
            foreach (Element e in columns)
            {
                if (!(Query.Sql + selection).Contains(" AS \"" + e.Alias + "\""))
                    selection += ", " + e.GetSelectionSql();
            }

            return Query.Sql.Replace("#columns#", selection)
                .Replace("#tables#", GetTablesSql(tables))
                .Replace("#conditions#", conditions);
        }

        /// <summary>
        /// The join text of the named subqueries, each after the subqueries it requires, once each.
        /// </summary>
        string GetTablesSql(List<string> tables)
        {
            var added = new List<string>();
            string sql = string.Empty;
            foreach (string name in tables)
                AddTable(name, added, ref sql);
            return sql;
        }

        void AddTable(string name, List<string> added, ref string sql)
        {
            Subquery sq = Query.Subqueries.FindByName(name);
            if (sq == null || !ListUtils.Add(added, name, true))
                return;
            if (!string.IsNullOrEmpty(sq.Requires))
                foreach (string required in sq.Requires.Split(','))
                    AddTable(required.Trim(), added, ref sql);
            sql += " " + sq.Sql.Replace("#tbl#", sq.Name);
        }

        /// <summary>
        /// Sibling groups and clauses are joined by their logical operators (none counts as AND).
        /// The read-only group A (global date span and time frame) always applies: it is ANDed with
        /// the rest. Groups and clauses that give no SQL for this query are left out.
        /// </summary>
        string GetGroupsSql(ConditionClauseGroupCollection groups, List<Element> usedElements)
        {
            string fixedSql = string.Empty, sql = string.Empty;
            foreach (ConditionClauseGroup g in groups)
            {
                string groupSql = string.Empty;
                foreach (ConditionClause c in g.Clauses)
                    groupSql = Combine(groupSql, c.LogicalOperator, GetClauseSql(c, usedElements));
                groupSql = Combine(groupSql, ConditionLogicalOperator.loAND, GetGroupsSql(g.Children, usedElements));

                if (g.IsReadOnly)
                    fixedSql = Combine(fixedSql, ConditionLogicalOperator.loAND, groupSql);
                else
                    sql = Combine(sql, g.LogicalOperator, groupSql);
            }
            return Combine(fixedSql, ConditionLogicalOperator.loAND, sql);
        }

        /// <summary>
        /// A clause applies to the query's element of the same name (queries of one report type
        /// have twin elements); it gives nothing when the query has no such element or the clause
        /// has no value yet. Its supplementary clauses join it by their own operators.
        /// </summary>
        string GetClauseSql(ConditionClause c, List<Element> usedElements)
        {
            Element e = Query.Elements.FindByName(c.ElementName);
            if (e == null || c.Values.NotSpecified())
                return string.Empty;

            usedElements.Add(e);
            string sql = e.ReplaceTableAliases(c.GetSql(e));
            foreach (ConditionClause s in c.Supplementary)
                sql = Combine(sql, s.LogicalOperator, GetClauseSql(s, usedElements));
            return sql;
        }

        static string Combine(string sql, ConditionLogicalOperator op, string item)
        {
            if (item.Length == 0)
                return sql;
            if (sql.Length == 0)
                return "(" + item + ")";
            return sql + (op == ConditionLogicalOperator.loOR ? " OR (" : " AND (") + item + ")";
        }
    }
}
