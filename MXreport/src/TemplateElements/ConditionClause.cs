/*
 * Models one filter condition: an element, an operator and its values, linked to neighbouring
 * clauses by a logical operator and owned by a group. A clause is either read from XML by
 * FromXElement or built from names and later bound to objects by SetObjectRefs. GetSql turns the
 * clause into a SQL fragment in two passes: first it fills the operator's #value# placeholders,
 * then it fills the element's #field# placeholders. Relative-date periods are computed against
 * today in the configured time zone. The same week and month arithmetic serves three purposes:
 * display text, literal SQL, and the begin/end frame used for global date spans.
 */
using MXreport.ValueEditors;
using System;
using System.Collections.Generic;
using System.Globalization;
using Cyronex.Utils;
using System.Xml.Linq;
using Cyronex.Utils.Logger;
using Resources = MXreport.Properties.Resources ;

namespace MXreport.TemplateElements
	{
	// class encapsulates one condition clause in one condition clause group
	public class ConditionClause
		{
		/// <summary>
		/// Bound element; once set, its name takes the place of elementName in ElementName.
		/// </summary>
		private Element element;
		/// <summary>
		/// Name held until SetObjectRefs binds Element; ElementName falls back to it while Element
		/// is null.
		/// </summary>
		private string elementName;
		/// <summary>
		/// Operator name held until SetObjectRefs binds Operator; OperatorName falls back to it
		/// while Operator is null.
		/// </summary>
		private string operatorName;
		/// <summary>
		/// Owning group; both MoveToGroup overloads keep it in step with that group's Clauses list.
		/// </summary>
		private ConditionClauseGroup group;

		public ConditionLogicalOperator LogicalOperator;
		/// <summary>
		/// Values[i] fills the #value{i+1}# placeholder in the operator SQL; for relative-date
		/// operators Values[0] must name a RelativeDate member.
		/// </summary>
		public ValueList Values;
		public bool UseAsParameter;
		public ElementTypeOperator Operator;
		/// <summary>
		/// Values is created with this clause as its owner; FromXElement later replaces both Values
		/// and Supplementary.
		/// </summary>
		public ConditionClause()
			{
			this.Values = new ValueList( this );
			Supplementary = new ConditionClauseCollection();
			}

		public string ElementName
			{
			get { return this.Element != null ? this.Element.Name : this.elementName; }
			set { this.elementName = value; }
			}

        /// <summary>
        /// Needs Element to be bound, because it is read without a null check.
        /// </summary>
        public bool IsReadOnly
            {
            get { return this.Element.IsGlobalDateSpan || this.Element.IsGlobalTimeFrame; }
            }			

		/// <summary>
		/// Element and Operator are shared with the source, while Values and Supplementary are
		/// copied through Assign. The clone gets no Group, so it must be placed in a group before
		/// Siblings or MoveToGroup are used.
		/// </summary>
		public ConditionClause MemberwiseClone()
			{
			ConditionClause clone = new ConditionClause();
			clone.Assign( this );
			return clone;
			}

		public ConditionClauseCollection Supplementary { get; private set; }
		
		/// <summary>
		/// Group and the stored name strings are left untouched. Supplementary is refilled with
		/// clones, so later edits to src's supplementary clauses do not reach this clause.
		/// </summary>
		public void Assign( ConditionClause src )
			{
			this.Element = src.Element;
			this.Operator = src.Operator;
			this.UseAsParameter = src.UseAsParameter;
			this.LogicalOperator = src.LogicalOperator;
			this.Values.Assign( src.Values );
			Supplementary.Assign( src.Supplementary );
			}

		/// <summary>
		/// GetGlobalDateFrame switches on this text, so the name, not the operator object, decides
		/// the date frame.
		/// </summary>
		public string OperatorName
			{
			get { return this.Operator != null ? this.Operator.Name : 
				this.operatorName; }
			set { this.operatorName = value; }
			}

		public Element Element
			{
			get { return this.element; }
			set { this.element = value; }
			}

		public ConditionClauseGroup Group
			{
			get { return this.group; }
			set { this.group = value; }
			}

		/// <summary>
		/// The clause is added to the new group before it is detached from the old one, and nothing
		/// happens when the group is unchanged. The clause must already be in a group, because the
		/// old group's list is used without a check.
		/// </summary>
		public void MoveToGroup( ConditionClauseGroup newGroup )
			{
			if( newGroup != group )
				{
				newGroup.Clauses.Add( this );
				ConditionClauseGroup oldGroup = group;
				group = newGroup;
				oldGroup.Clauses.Remove( this );
				}
			}

		/// <summary>
		/// The clause is removed first, so clauseIndex counts positions in the target list after
		/// the removal. For example, moving A within [A,B,C] to index 2 gives [B,C,A]. A negative
		/// index becomes 0, and an index above the count makes List.Insert throw.
		/// </summary>
		public void MoveToGroup( ConditionClauseGroup newGroup, int clauseIndex )
			{
			ConditionClause theClause = this;
			Group.Clauses.Remove( this );
			newGroup.Clauses.Insert( clauseIndex < 0 ? 0 : clauseIndex, theClause );
			theClause.group = newGroup;
			}

		/// <summary>
		/// Looks up the elementName field, not the ElementName property. A missing element is
		/// logged and raises ApplicationException, but only after the group has already been set.
		/// </summary>
		public void SetObjectRefs( ConditionClauseGroup group, ReportTemplateType rt )
			{
			this.group = group;
			Element = rt.FindElementByName(elementName);
            if(Element == null)
            {
                Logger.Error("Element " + elementName + " not found in the Element Collection");
                throw new ApplicationException("Element " + elementName + " not found in the Element Collection");
            }
			// The operator is resolved on the element's type using the stored operatorName.
			Operator = Element.Type.Operators.FindByName( this.operatorName );
			}

		/// <summary>
		/// Both Siblings and Index require Group; Index returns -1 when the clause is not in its
		/// group's list.
		/// </summary>
		public ConditionClauseCollection Siblings
			{
			get { return this.Group.Clauses; }
			}

		public int Index
			{
			get { return this.Siblings.IndexOf( this ); }
			}

		/// <summary>
		/// Gives "&lt;logical&gt; &lt;element&gt; &lt;operator&gt; " with a trailing space and
		/// placeholder text for unbound parts; the values are not included.
		/// </summary>
		public override string ToString()
			{
			return EnumUtils.GetDescription(LogicalOperator) + " " 
                + (Element == null ? "(no Element)" : Element.DisplayName) + " " 
                + (Operator == null ? "(no Operator)" : Operator.DisplayName ) + " ";
			}

		/// <summary>
		/// e supplies the field expressions and the global date-span flags, while this clause
		/// supplies the operator and values. The result is built with #field# placeholders first,
		/// and those are substituted at the end.
		/// </summary>
		public string GetSql( Element e )
			{

			string conditionTemplate = String.Empty;

			// A plain element gets literal date conditions. A global date span is instead
			// rewritten into the equals or between SQL of a type's operators: this clause's
			// Element type is used for IsGlobalDateSpan, and e's type for IsAgentGlobalDateSpan.
			if( Operator.Editor == ValueEditorType.RelativeDate )
				{
                if (e.IsGlobalDateSpan)
                    conditionTemplate += GetRelatedDateSqlQueryForGlobalDateSpan(Element.Type.Operators);
                else if (e.IsAgentGlobalDateSpan)
                    conditionTemplate += GetRelatedDateSqlQueryForGlobalDateSpan(e.Type.Operators);
                else
				    conditionTemplate += GetRelatedDateSqlQuery();
				}
			else
				{
                if (e.IsAgentGlobalDateSpan)
                    {
                    // The operator is looked up by name on e's type, ignoring case, so e's SQL
                    // replaces Operator.Sql. That name must exist there, because op.Sql is read at
                    // once.
                    ElementTypeOperator op = e.Type.Operators.FindByName(this.Operator.Name, true /*case insensitive*/);
                    conditionTemplate += GetCommonTypeSqlQuery(op.Sql);
                    }
                else
                    conditionTemplate += GetCommonTypeSqlQuery(Operator.Sql);
				}

			// If ConditionField contains #operator_and_value#, the clause text has #field#
			// stripped and is embedded into the field. For example, "f(#operator_and_value#)" with
			// "#field# = 5" gives "f( = 5)". Otherwise the fields fill #field#, #field1# and
			// #field2#.
			if( e.ConditionField.Contains( "#operator_and_value#" ) )
				{
				conditionTemplate = conditionTemplate.Replace( "#field#", "" );
				conditionTemplate = e.ConditionField.Replace( "#operator_and_value#", conditionTemplate );
				}
			else
				{
				conditionTemplate = conditionTemplate.Replace( "#field#", e.ConditionField );
				conditionTemplate = conditionTemplate.Replace( "#field1#", e.ConditionField );
				conditionTemplate = conditionTemplate.Replace( "#field2#", e.ConditionField2 );
                }

            Logger.Info("[GetSqlTemplate] Condition = " + conditionTemplate);
			return conditionTemplate;
			}

		/// <summary>
		/// For relative dates, ranges are computed against today in the configured time zone, and
		/// day ranges end yesterday: Last3Days on the 10th shows the 7th to the 9th. Other
		/// operators show the operator's text followed by the values' text.
		/// </summary>
		public string GetOperatorAndValueForDisplay()
			{
			string s = String.Empty;

			if( this.Operator.Editor == ValueEditorType.RelativeDate )
				{
				DateTime _today = DateTimeUtils.Today(GD.Instance.AppSettings.TimeZoneWin);
                Logger.Trace(String.Format("TimeZone: '{0}' {1}", GD.Instance.AppSettings.TimeZone,
                    GD.Instance.AppSettings.TimeZoneWin.ToString()));
                Logger.Trace(String.Format("Today: {0}", _today.ToString()));
                DateTime _yesterday = _today.AddDays(-1);
				ElementTypeOperator _equals = this.Element.Type.Operators.FindByName("equals", true);
				ElementTypeOperator _between = this.Element.Type.Operators.FindByName("between", true);

				// Enum.Parse throws when Values[0] is neither a member name nor a number. An
				// undefined number reaches the default case and returns an empty string.
				switch( (RelativeDate)Enum.Parse( typeof( RelativeDate ), this.Values[ 0 ] ) )
					{
					case RelativeDate.Today:
						return _today.ToShortDateString();
					case RelativeDate.Yesterday:
						return _today.AddDays(-1).ToShortDateString();
					case RelativeDate.Last2Days:
						return _today.AddDays(-2).ToShortDateString() + " - " + _yesterday.ToShortDateString();
					case RelativeDate.Last3Days:
						return _today.AddDays(-3).ToShortDateString() + " - " + _yesterday.ToShortDateString();
					case RelativeDate.Last7Days:
						return _today.AddDays(-7).ToShortDateString() + " - " + _yesterday.ToShortDateString();
					case RelativeDate.ThisWeek:
						// DayOfWeek counts Sunday as 0, so this lands on the following Sunday.
						// With Sunday as the culture's first day, one day is taken back to
						// Saturday; otherwise on a Sunday seven days are taken back, to today.
						// For a Wednesday the 10th, the range is Mon 8th to Sun 14th, or
						// Sun 7th to Sat 13th.
						DateTime thisWeekEnd = _today.AddDays( 7 - ( (int)_today.DayOfWeek ) );
						if( (int)DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek == 0 )
							thisWeekEnd = thisWeekEnd.AddDays(-1);
						else if( _today.DayOfWeek == DayOfWeek.Sunday )
							thisWeekEnd = thisWeekEnd.AddDays(-7);
						DateTime thisWeekStart = thisWeekEnd.AddDays(-6);
						return thisWeekStart.ToShortDateString() + " - " + thisWeekEnd.ToShortDateString();
					case RelativeDate.LastWeek:
						// Subtracting DayOfWeek gives the last Sunday before today, or today
						// itself if today is Sunday, when seven days are taken back unless the
						// week starts on Sunday. For Wednesday the 10th this gives Mon 1st to
						// Sun 7th.
						DateTime lastWeekEnd = _today.AddDays( -( (int)_today.DayOfWeek ) );
						if( (int)DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek == 0 )
							lastWeekEnd = lastWeekEnd.AddDays(-1);
						else if( _today.DayOfWeek == DayOfWeek.Sunday )
							lastWeekEnd = lastWeekEnd.AddDays(-7);
						DateTime lastWeekStart = lastWeekEnd.AddDays(-6);
						return lastWeekStart.ToShortDateString() + " - " + lastWeekEnd.ToShortDateString();
					// Shows the month name only, with no year; in January, LastMonth yields
					// December's name through AddMonths.
					case RelativeDate.ThisMonth:
						return System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName( _today.Month );
					case RelativeDate.LastMonth:
						return System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName( _today.AddMonths( -1 ).Month );
					// Shows "<year> year" rather than a date range.
					case RelativeDate.ThisYear:
						return _today.Year.ToString() + " year";
					case RelativeDate.LastYear:
						return _today.AddYears( -1 ).Year.ToString() + " year";
					default:
						System.Diagnostics.Debug.Assert( false );
						break;
					}
				}
			else
				{
				s = this.Operator.ToString() + " " + this.Values.ToString();
				}

			return s;
			}

		/// <summary>
		/// Each value is formatted for SQL according to the editor type and replaces #value{i+1}#;
		/// the first value also fills #value#. With no values the template comes back unchanged,
		/// placeholders included.
		/// </summary>
		private string GetCommonTypeSqlQuery( string s )
			{
			for( int i = 0; i < this.Values.Count; i++ )
				{
				string value = EditorAbstractFactory.FormatValueForSql( this.Values[ i ].ToAsciiUtf8(), Operator.Editor );
				s = s.Replace( String.Format( "#value{0}#", i + 1 ), value );
				if( i == 0 )
					{
					s = s.Replace( "#value#", value );
					}
				}

			return s;
			}

		/// <summary>
		/// Day and week cases embed literal yyyy-MM-dd dates from the application clock. Month and
		/// year cases instead compare against the database's Now(). The result keeps #field# for
		/// GetSql to fill.
		/// </summary>
		private string GetRelatedDateSqlQuery()
			{
			string s = String.Empty;
			
			RelativeDate relDate = ( RelativeDate ) Enum.Parse( typeof( RelativeDate ), this.Values[ 0 ] );
			DateTime _today = DateTimeUtils.Today(GD.Instance.AppSettings.TimeZoneWin);
            Logger.Trace(String.Format("TimeZone: '{0}' {1}", GD.Instance.AppSettings.TimeZone,
                GD.Instance.AppSettings.TimeZoneWin.ToString()));
            Logger.Trace(String.Format("Today: {0}", _today.ToString()));
            switch (relDate)
				{
				case RelativeDate.Today:
					s += String.Format( "Date(#field#) = '{0}'", 
						_today.ToString("yyyy-MM-dd") );
					break;
				case RelativeDate.Yesterday:
					// Only today's date is embedded; the database subtracts the one day.
					s += String.Format( "Date(#field#) = '{0}' - Interval 1 Day", 
						_today.ToString("yyyy-MM-dd") );
					break;
				case RelativeDate.Last2Days:
					s += String.Format( "Date(#field#) BETWEEN '{0}' AND '{1}'",
						_today.AddDays(-2).ToString("yyyy-MM-dd"), _today.AddDays(-1).ToString("yyyy-MM-dd") );
					break;
				case RelativeDate.Last3Days:
					s += String.Format( "Date(#field#) BETWEEN '{0}' AND '{1}'",
						_today.AddDays(-3).ToString("yyyy-MM-dd"), _today.AddDays(-1).ToString("yyyy-MM-dd") );
					break;
				case RelativeDate.Last7Days:
					s += String.Format( "Date(#field#) BETWEEN '{0}' AND '{1}'",
						_today.AddDays(-7).ToString("yyyy-MM-dd"), _today.AddDays(-1).ToString("yyyy-MM-dd") );
					break;
				// Uses the same week arithmetic as the display cases, so the SQL range matches the
				// range shown to the user.
				case RelativeDate.ThisWeek:
					DateTime thisWeekEnd = _today.AddDays( 7 - ( (int)_today.DayOfWeek ) );
					if( (int)DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek == 0 )
						thisWeekEnd = thisWeekEnd.AddDays( -1 );
					else if( _today.DayOfWeek == DayOfWeek.Sunday )
						thisWeekEnd = thisWeekEnd.AddDays( -7 );
					DateTime thisWeekStart = thisWeekEnd.AddDays( -6 );
					
					s += String.Format( "Date(#field#) BETWEEN '{0}' AND '{1}'",
						thisWeekStart.ToString("yyyy-MM-dd"), thisWeekEnd.ToString("yyyy-MM-dd") );
					break;
				case RelativeDate.LastWeek:
					DateTime weekEnd = _today.AddDays( -( (int)_today.DayOfWeek ) );
					if( (int)DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek == 0 )
						weekEnd = weekEnd.AddDays( -1 );
					else if( _today.DayOfWeek == DayOfWeek.Sunday )
						weekEnd = weekEnd.AddDays( -7 );
					DateTime weekStart = weekEnd.AddDays( -6 );

					s += String.Format( "Date(#field#) BETWEEN '{0}' AND '{1}'",
						weekStart.ToString("yyyy-MM-dd"), weekEnd.ToString("yyyy-MM-dd"));
					break;
				case RelativeDate.ThisMonth:
                    s += "Year(#field#) = Year(Now()) AND Month(#field#) = Month(convert_tz(Now(),'+00:00', @@session.time_zone))";
					break;
				case RelativeDate.LastMonth:
                    // This branch is chosen from the application's month, because subtracting one
                    // from January would give month 0. It targets month 12 of the database's
                    // previous year instead.
                    if (_today.Month == 1)
                    {
                        s += "Year(#field#) = (Year(convert_tz(Now(),'+00:00', @@session.time_zone)) - 1) AND Month(#field#) = 12";
                    }
                    else
                    {
                        s += "Year(#field#) = Year(convert_tz(Now(),'+00:00', @@session.time_zone)) AND " +
                             "Month(#field#) = (Month(convert_tz(Now(),'+00:00', @@session.time_zone)) - 1)";
                    }
					break;
				case RelativeDate.ThisYear:
                    s += "Year(#field#) = Year(convert_tz(Now(),'+00:00', @@session.time_zone))";
					break;
				case RelativeDate.LastYear:
                    s += "(Year(#field#) = Year(convert_tz(Now(),'+00:00', @@session.time_zone)) - 1)";
                    break;
				// An undefined value gives an empty condition.
				default:
					break;
				}

			return s;
			}

        /// <summary>
        /// Parsed with the current culture, so unparsable text throws FormatException; DateTime2
        /// also needs a second value.
        /// </summary>
        private DateTime DateTime1
            {
            get { return DateTime.Parse( this.Values[ 0 ] ); }
            }

        private DateTime DateTime2
            {
            get { return DateTime.Parse( this.Values[ 1 ] ); }
            }

        /// <summary>
        /// With no values the result is one whole day starting at DateTime.MinValue; otherwise both
        /// values are required and parsed.
        /// </summary>
        public void GetGlobalTimeFrame( out DateTime startTime, out DateTime endTime )
            {
            if( Values.Count == 0 ) // this condition will be ignored
                {
                startTime = DateTime.MinValue;
                endTime = DateTime.MinValue.AddDays( 1 ); // whole day
                }
            else
                {
			    startTime = DateTime.Parse( this.Values[ 0 ] );
			    endTime = DateTime.Parse( this.Values[ 1 ] );
                }
            }

        /// <summary>
        /// Starts from the open range MinValue..MaxValue and narrows one or both ends; "greater"
        /// sets only beginDate, for example. Names are matched exactly, and an unknown name keeps
        /// the open range after a debug assert.
        /// </summary>
        public void GetGlobalDateFrame( out DateTime beginDate, out DateTime endDate )
			{
			beginDate = System.DateTime.MinValue;
			endDate = System.DateTime.MaxValue;
			switch( this.OperatorName )
				{
				case "equals":
					beginDate = DateTime1;
					endDate = beginDate;
					break;
				case "between":
					beginDate = DateTime1;
					endDate = DateTime2;
					break;
				case "greater":
					beginDate = DateTime1;
					break;
				case "less":
					endDate = DateTime1;
					break;
				case "relativeDate":
					GetDateSpanFrameForRelativePeriod( out beginDate, out endDate );
					break;
				default:
					System.Diagnostics.Debug.Assert( false );
					break;
				}
			}

		/// <summary>
		/// Bounds are inclusive days. Today gives begin equal to end, and Last7Days on the 10th
		/// gives the 3rd to the 9th.
		/// </summary>
		private void GetDateSpanFrameForRelativePeriod( out DateTime beginDate, out DateTime endDate )
			{
			DateTime	_today = DateTimeUtils.Today(GD.Instance.AppSettings.TimeZoneWin);
            Logger.Trace(String.Format("TimeZone: '{0}' {1}", GD.Instance.AppSettings.TimeZone,
                GD.Instance.AppSettings.TimeZoneWin.ToString()));
            Logger.Trace(String.Format("Today: {0}", _today.ToString()));
			beginDate = System.DateTime.MinValue;
			endDate = System.DateTime.MaxValue;

			switch( ( RelativeDate ) Enum.Parse( typeof( RelativeDate ), this.Values[ 0 ] ) )
				{
				case RelativeDate.Today:
					beginDate = _today;
					endDate = _today;
					break;
				case RelativeDate.Yesterday:
					beginDate = _today.AddDays( -1 );
					endDate = _today.AddDays( -1 );
					break;
				case RelativeDate.Last2Days:
					beginDate = _today.AddDays( -2 );
					endDate = _today.AddDays( -1 );
					break;
				case RelativeDate.Last3Days:
					beginDate = _today.AddDays(-3);
					endDate = _today.AddDays(-1);
					break;
				case RelativeDate.Last7Days:
					beginDate = _today.AddDays(-7);
					endDate = _today.AddDays(-1);
					break;
				case RelativeDate.ThisWeek:
					endDate = _today.AddDays( 7 - ( (int)_today.DayOfWeek ) );
					if( (int)DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek == 0 )
						endDate = endDate.AddDays( -1 );
					else if( _today.DayOfWeek == DayOfWeek.Sunday )
						endDate = endDate.AddDays( -7 );
					beginDate = endDate.AddDays( -6 );
					break;
				case RelativeDate.LastWeek:
					endDate = _today.AddDays( -( (int)_today.DayOfWeek ) );
					if( (int)DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek == 0 )
						endDate = endDate.AddDays( -1 );
					else if( _today.DayOfWeek == DayOfWeek.Sunday )
						endDate = endDate.AddDays( -7 );
					beginDate = endDate.AddDays( -6 );
					break;
				case RelativeDate.ThisMonth:
					// On the 15th of March, begin is the 15th minus 14 days, which is the 1st. End
					// is 15 April minus 15 days, which is 31 March; the same steps give 31 January
					// when starting from the 31st.
					beginDate = _today.AddDays( -( _today.Day - 1 ) );
					endDate = _today.AddMonths( 1 );
					endDate = endDate.AddDays( -endDate.Day );
					break;
				case RelativeDate.LastMonth:
					// From 31 March (non-leap), AddMonths(-1) clamps to 28 February and the result
					// then moves back to 1 February. The end date, 31 March minus 31 days, is 28
					// February.
					beginDate = _today.AddMonths( -1 );
					beginDate = beginDate.AddDays( -( beginDate.Day -1) );
					endDate = _today.AddDays( -_today.Day );
					break;
				case RelativeDate.ThisYear:
					beginDate = new DateTime( _today.Year, 1, 1 );
					endDate = new DateTime( _today.Year + 1, 1, 1 ).AddDays( -1 );
					break;
				case RelativeDate.LastYear:
					beginDate = new DateTime( _today.Year - 1, 1, 1 );
					endDate = new DateTime( _today.Year, 1, 1 ).AddDays( -1 );
					break;
				default:
					System.Diagnostics.Debug.Assert( false );
					break;
				}
			}

        /// <summary>
        /// Reuses GetDateSpanFrameForRelativePeriod and fills the given collection's equals or
        /// between SQL with its bounds. #field# is left in place for GetSql to fill.
        /// </summary>
        private string GetRelatedDateSqlQueryForGlobalDateSpan(ElementTypeOperatorCollection operators)
        {
            string s = String.Empty;

            RelativeDate relDate = (RelativeDate)Enum.Parse(typeof(RelativeDate), this.Values[0]);
            ElementTypeOperator equals = operators.FindByName("equals", true);
            ElementTypeOperator between = operators.FindByName("between", true);
            DateTime	beginDate, endDate;

            GetDateSpanFrameForRelativePeriod(out beginDate, out endDate);

            switch (relDate)
            {
                case RelativeDate.Today:
                case RelativeDate.Yesterday:
                    // Single-day periods use the equals operator with the begin date; every other
                    // period becomes a between range.
                    return equals.Sql.Replace("#value#", beginDate.ToString("yyyy-MM-dd"));
                case RelativeDate.Last2Days:
                case RelativeDate.Last3Days:
                case RelativeDate.Last7Days:
                case RelativeDate.ThisWeek:
                case RelativeDate.LastWeek:
                case RelativeDate.ThisMonth:
                case RelativeDate.LastMonth:
                case RelativeDate.ThisYear:
                case RelativeDate.LastYear:
                    return between.Sql.Replace("#value1#", beginDate.ToString("yyyy-MM-dd")).
                           Replace("#value2#", endDate.ToString("yyyy-MM-dd"));
                default:
                    System.Diagnostics.Debug.Assert(false);
                    break;
            }

            return s;
        }

        /// <summary>
        /// Element and Operator are resolved by name against the template's report type. Values is
        /// read with the new clause as its owner.
        /// </summary>
        internal static ConditionClause FromXElement(XElement xClause, ReportTemplate rt, ConditionClauseGroup group )
            {
            Logger.Log();
            var result = new ConditionClause();
            result.LogicalOperator = xClause.SafeAttributeEnum<ConditionLogicalOperator>("LogicalOperator");
            result.UseAsParameter = xClause.SafeAttributeBool("UseAsParameter");
            result.Group = group;
            result.Element = rt.ReportType.FindElementByName(xClause.SafeAttribute("Element"));
            // The element name must exist in the report type, because its Type is read
            // immediately.
            result.Operator = result.Element.Type.Operators.FindByName(xClause.SafeAttribute("Operator"));
            result.Values = ValueList.FromXElement(xClause.Element("Values"), result);

            if (xClause.Element("Clauses") != null)
                result.Supplementary = ConditionClauseCollection.FromXElement(xClause.Element("Clauses"), rt, null);

            return result;
            }

        /// <summary>
        /// Uses the same attribute names that FromXElement reads, and needs Element and Operator to
        /// be bound. The Clauses child is written only when non-empty, which matches FromXElement's
        /// null check.
        /// </summary>
        internal XElement ToXElement()
            {
            var result = new XElement("Clause",
                new XAttribute("LogicalOperator", this.LogicalOperator),
                new XAttribute("UseAsParameter", this.UseAsParameter),
                new XAttribute("Element", Element.Name),
                new XAttribute("Operator", Operator.Name),
                Values.ToXElement() );

            if( Supplementary.Count > 0 )
                result.Add( Supplementary.ToXElement() );

            return result;
            }
        }

	public class ConditionClauseCollection : List<ConditionClause>
		{
        /// <summary>
        /// Reads only direct Clause children, in document order, and gives each clause the same
        /// group.
        /// </summary>
        internal static ConditionClauseCollection FromXElement(XElement xClauses, ReportTemplate rt, ConditionClauseGroup group)
            {
            var result = new ConditionClauseCollection();

            foreach (XElement xClause in xClauses.Elements("Clause"))
                result.Add( ConditionClause.FromXElement(xClause, rt, group) );

            return result;
            }

        internal XElement ToXElement()
            {
            var result = new XElement( "Clauses" );

            foreach( var clause in this )
                result.Add( clause.ToXElement() );

            return result;
            }

		/// <summary>
		/// Clears the list first, then adds clones, so no clause object is shared with src.
		/// </summary>
		internal void Assign(ConditionClauseCollection src)
            {
			Clear();
			foreach( ConditionClause c in src )
				this.Add( c.MemberwiseClone() );
            }

		}
	}
