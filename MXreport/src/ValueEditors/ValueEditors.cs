using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using MXreport.TemplateElements;
using MXreport.UI.ValueEditors;

namespace MXreport.ValueEditors
{
	/// <summary>
	/// Type of the ValueEditors to be returned by the EditorFactory
	/// </summary>
	[Obfuscation( Feature = "renaming", ApplyToMembers = true )]
	public enum ValueEditorType
	{
		/// <summary>No editor required.</summary>
		None,
		/// <summary>Specific value</summary>
		Numeric,
		/// <summary>From - To values</summary>
		NumericInterval,
		/// <summary>Collection of the numeric values separated by a comma (for instance phone numbers)</summary>
		NumericCollection,
		/// <summary>
		/// Each date or time kind comes as a single-value member followed by its Interval member,
		/// the same single/From-To pairing as Numeric and NumericInterval.
		/// </summary>
		DateTime,
		DateTimeInterval,
		Date,
		DateInterval,
		Time,
		TimeInterval,
		/// <summary>Collection of the string values separated by a comma ( for instance agent names )</summary>
		TextBox,
		/// <summary>Specific value, where collection of the possible values </summary>
		ItemsCollection,
		/// <summary>
		/// The editor for each of these members comes from the IEditorFactory whose GetEditorType
		/// returns it.
		/// </summary>
		ReferencePicker,
		RelativeDate,
		DaysOfWeek,
		/// <summary>
		/// DurationTime follows the same single-value and interval pairing as the date and time
		/// members.
		/// </summary>
		DurationTime,
		DurationTimeInterval,
		GlobalCallId,
		TimeFrame,
	}

	/// <summary>
	/// Defines the interface for the each ValueEditor
	/// </summary>
	internal interface IEditor
	{
		/// <summary>
		/// Get the reference to the control that provides an UI for the ValueEditor
		/// </summary>
		Control    GetControl();
		/// <summary>
		/// Release all the resources used by the ValueEditor and initiate all object to the default state.
		/// </summary>
		void       DisposeControl();
		/// <summary>
		/// Put the corresponding value to the UI control
		/// </summary>
		void       SetValues( ValueList values );
		/// <summary>
		/// Get the current value from the UI control and parse it to the set of strings
		/// </summary>
		ValueList  GetValues();
		/// <summary>
		/// Validate the current editor's UI state
		/// </summary>
		/// <param name="message">Validation error message</param>
		bool       Validate( out string message );
	}

	/// <summary>
	/// Defines the generic mechanism to provide the single interface to the UI of editor, 
	/// Format the text for the sql statements and the template file
	/// </summary>
	internal interface IEditorFactory
	{
		/// <summary>
		/// Create the editor of specific type hold by this IEditorFactory
		/// </summary>
		IEditor           CreateEditor();
		/// <summary>
		/// Format the value to print to the current template
		/// </summary>
		/// <param name="values">Values to format</param>
		/// <returns>Value formatted</returns>
		string            FormatValuesForDisplay( ValueList values );
		/// <summary>
		/// Format the value to be inserted in the SQL statement
		/// </summary>
		/// <param name="value">Value to format</param>
		/// <returns>Value formatted</returns>
		string            FormatValueForSql( string value );
		/// <summary>
		/// Get the actual Editor type hold by this factory
		/// </summary>
		ValueEditorType   GetEditorType();
	}

	/// <summary>
	/// Carries the same two formatting methods as IEditorFactory, without creating an editor or
	/// reporting an editor type, for code that only needs to turn values into text.
	/// </summary>
	internal interface IValueFormatter
	{
		/// <summary>
		/// Takes the whole ValueList, so one display string stands for every value entered in the
		/// editor.
		/// </summary>
		string    FormatValuesForDisplay( ValueList values );
		/// <summary>
		/// Takes one string rather than a ValueList, so a caller with several values formats each
		/// of them separately for the SQL statement.
		/// </summary>
		string    FormatValueForSql( string value );
	}
}
