/*
 * Maps each ValueEditorType to a factory that is created on first use and then cached, and defines
 * the WinForms editors that factory builds. EditorAbstractFactory's static methods find or create
 * the factory in a shared registry, and each factory creates a new editor or formatter instance on
 * every call. Editors derive from VEBase<T>, which owns a control of type T. SetValues stores the
 * caller's ValueList and fills the control from it. GetValues clears that same list and refills it
 * from the control, so SetValues must run first. A masked text box edits a call identifier and
 * keeps its numeric value in step with its text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using static MXreport.ValueEditors.ValueFormatters;
using Cyronex.Utils;

namespace MXreport.ValueEditors
{
    //--------------------------------------------------------------------------------
    internal class EditorAbstractFactory
    {
        /// <summary>
        /// GetFactory returns null for None, so this returns null rather than an editor; otherwise
        /// each call returns a new editor instance.
        /// </summary>
        public static IEditor CreateEditor( ValueEditorType editor )
        {
            var factory = GetFactory( editor );
            return ( (factory == null) ? null : factory.CreateEditor() );
        }

        /// <summary>
        /// For None this returns an empty string, not null, unlike CreateEditor.
        /// </summary>
        public static string FormatValueForSql( string value, ValueEditorType editor )
        {
            var factory = GetFactory( editor );
            return ( factory == null ) ? string.Empty : factory.FormatValueForSql( value );
        }

        public static string FormatValuesForDisplay( ValueList values, ValueEditorType editor )
        {
            var factory = GetFactory( editor );
            return ( factory == null ) ? string.Empty : factory.FormatValuesForDisplay( values );
        }

        /// <summary>
        /// Searches the registry linearly. On a miss it creates the factory and caches it, so each
        /// editor type builds its factory once and reuses it afterwards.
        /// </summary>
        protected static IEditorFactory GetFactory( ValueEditorType editor )
        {
            if ( editor == ValueEditorType.None )
                return null;

            // find a factory in our registry
            var found = from i in factories where i.GetEditorType() == editor select i;
            if ( found.Count() == 0 )
            {
                var factory = CreateFactory( editor );
                factories.Add( factory );
                return factory;
            }
            else if ( found.Count() == 1 )
                return found.First();
            
            // More than one match breaks the one-factory-per-type rule. Debug builds assert here,
            // and release builds return null, so callers fall back to null or an empty string.
            Debug.Assert( false );
            return null;
        }

        /// <summary>
        /// Static and shared by every caller; it is filled on first use of each editor type and is
        /// never emptied.
        /// </summary>
        private static List<IEditorFactory> factories = new List<IEditorFactory>();

        /// <summary>
        /// Pairs an editor class with a formatter class. Several types share one half of the pair:
        /// ItemsCollection and NumericCollection both use VEItemsCollection but format differently
        /// (quoted versus Single), and TimeFrame reuses VETimeInterval with TimeWithSecs instead of
        /// Time.
        /// </summary>
        protected static IEditorFactory CreateFactory( ValueEditorType editor )
        {
            switch ( editor )
            {
                // GetFactory already filters out None, so this case is reached only by a direct
                // call.
                case ValueEditorType.None:                   
                    return null;

                case ValueEditorType.Numeric:                return new EditorFactory<VENumeric, ValueFormatters.Single>( editor ) ;
                case ValueEditorType.ItemsCollection:        return new EditorFactory<VEItemsCollection, QuotedCommaSeparated>( editor ) ;
                case ValueEditorType.NumericCollection:      return new EditorFactory<VEItemsCollection, ValueFormatters.Single>( editor ) ;

                case ValueEditorType.NumericInterval:        return new EditorFactory<VENumericInterval, ValueFormatters.Double>( editor ) ;

                case ValueEditorType.DateTime:               return new EditorFactory<VEDateTime, ValueFormatters.DateTime>( editor ) ;
                case ValueEditorType.DateTimeInterval:       return new EditorFactory<VEDateTimeInterval, ValueFormatters.DateTime>( editor ) ;

                case ValueEditorType.Date:                   return new EditorFactory<VEDate, Date>( editor ) ;
                case ValueEditorType.DateInterval:           return new EditorFactory<VEDateInterval, Date>( editor ) ;
                
                case ValueEditorType.Time:                   return new EditorFactory<VETime, Time>( editor ) ;
                case ValueEditorType.TimeInterval:           return new EditorFactory<VETimeInterval, Time>( editor ) ;
                case ValueEditorType.TextBox:                return new EditorFactory<VETextBox, ValueFormatters.Single>( editor ) ;
                
                case ValueEditorType.ReferencePicker:        return new EditorFactory<VEReference, RefValueFormatter>( editor );
                case ValueEditorType.RelativeDate:           return new EditorFactory<VERelativeDate, RelativeDateDispFormat>( editor );
                case ValueEditorType.DaysOfWeek:             return new EditorFactory<VEDaysOfWeek, ValueFormatters.DayOfWeek>( editor );
                case ValueEditorType.DurationTime:           return new EditorFactory<VEDurationTime, Seconds>( editor );
                case ValueEditorType.DurationTimeInterval:   return new EditorFactory<VEDurationTimeInterval, Seconds>( editor );
                case ValueEditorType.GlobalCallId:           return new EditorFactory<VEGlobalCallId, ValueFormatters.GlobalCallId>( editor );
                case ValueEditorType.TimeFrame:              return new EditorFactory<VETimeInterval, TimeWithSecs>( editor );

                // An enum value with no mapping asserts in debug builds and yields null in release
                // builds.
                default: Debug.Assert( false ); return null;
            }
        }
    }

    //--------------------------------------------------------------------------------
    // AAAAA-AA-AAAAA-AAA masked text box
    public class GCIDEditorControl : MaskedTextBox
    {
        public GCIDEditorControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The mask is applied when the control is created. A leading "&gt;" upper-cases input and
        /// each "A" requires an alphanumeric character. ValidatingType makes the MaskedTextBox
        /// parse its text as a GCID when validating.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            this.Mask           = ">AAAAA-AA-AAAAA-AAA";
            this.ValidatingType = typeof( GCID );
        }

        /// <summary>
        /// Adding itself to the container lets the container dispose this control along with its
        /// other components.
        /// </summary>
        public GCIDEditorControl( System.ComponentModel.IContainer container )
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add( this );

            InitializeComponent();
        }

        protected override void OnKeyPress( KeyPressEventArgs e )
        {
            base.OnKeyPress( e );
        }

        /// <summary>
        /// Backing value for GlobalCallId. OnTextChanged overwrites it on every text change, so it
        /// follows the text rather than only the setter.
        /// </summary>
        private long globalCallId;
        public long GlobalCallId
        {
            get { return globalCallId; }
            // Zero is treated as "no id" and clears the text. Setting Text raises OnTextChanged,
            // which reparses the text back into globalCallId.
            set
            {
                globalCallId = value;
                if ( value != 0 )
                    this.Text = GCID.ToString( value );
                else
                    this.Text = "";
            }
        }

        protected override void OnTextChanged( EventArgs e )
        {
            // Runs on both typed and programmatic changes. Because the result is ignored, a failed
            // parse leaves globalCallId with whatever TryParse assigns to its out parameter.
            GCID.TryParse( this.Text, out globalCallId );
            base.OnTextChanged( e );
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Disposes the designer components container before the base control.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            // 
            // GCIDEditorControl
            // 
            components = new System.ComponentModel.Container();
        }
        #endregion
    }

    //--------------------------------------------------------------------------------
    internal class VEDate : VEBase<DateTimePicker>
    {
        /// <summary>
        /// The base constructor has already created the DateTimePicker. It shows the current
        /// culture's short date pattern.
        /// </summary>
        public VEDate():base()
        {
            control.Format       = DateTimePickerFormat.Custom;
            control.CustomFormat = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
        }

        /// <summary>
        /// Only the first value is used. An empty list or an unparsable string shows today in the
        /// configured Windows time zone.
        /// </summary>
        protected override void SetValues()
        {
            control.Value = StrToDateTimeDef( values.Count > 0 ? values[0] : string.Empty, DateTimeUtils.Today( GD.Instance.AppSettings.TimeZoneWin ) );
        }

        /// <summary>
        /// GetValues has just cleared the list, so this leaves exactly one invariant sortable
        /// string ("yyyy-MM-ddTHH:mm:ss") that StrToDateTimeDef can parse back.
        /// </summary>
        protected override void RetrieveValues()
        {
            values.Add( control.Value.ToString( System.Globalization.DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern ) );
        }
    }

    //--------------------------------------------------------------------------------
    internal class VEDateInterval : VEBase<DateTimePickerInterval>
    {
        public VEDateInterval():base()
        {
            control.SetDateTimeFlags( DateTimePickerInterval.DateTimeFlags.Date );
        }

        /// <summary>
        /// Stored values are used only when exactly two are present. With zero, one or three
        /// values, both ends fall back to a default range from seven days before today to today.
        /// </summary>
        protected override void SetValues()
        {
            control.StartDateTime = StrToDateTimeDef( values.Count == 2 ? values[0] : string.Empty, DateTimeUtils.Today( GD.Instance.AppSettings.TimeZoneWin ).AddDays( -7 ) );
            control.EndDateTime   = StrToDateTimeDef( values.Count == 2 ? values[1] : string.Empty, DateTimeUtils.Today( GD.Instance.AppSettings.TimeZoneWin ) );
        }

        protected override void RetrieveValues()
        {
            // Start is added before end, which is the order SetValues reads them back in.
            values.Add( control.StartDateTime.ToString( System.Globalization.DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern ) );
            values.Add( control.EndDateTime.ToString( System.Globalization.DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern ) );
        }
    }

    //--------------------------------------------------------------------------------
    internal class VEDateTime : VEBase<DateTimePicker>
    {
        /// <summary>
        /// The custom format combines the current culture's date and time patterns through
        /// DateTimeUtils.
        /// </summary>
        public VEDateTime():base()
        {
            control.Format       = DateTimePickerFormat.Custom;
            control.CustomFormat = DateTimeUtils.ShortDateTimePattern( System.Globalization.DateTimeFormatInfo.CurrentInfo );
        }

        /// <summary>
        /// Unlike VEDate, the fallback is the current date and time, not today.
        /// </summary>
        protected override void SetValues()
        {
            control.Value = StrToDateTimeDef( values.Count > 0 ? values[0] : string.Empty, DateTimeUtils.Now( GD.Instance.AppSettings.TimeZoneWin ) );
        }

        protected override void RetrieveValues()
        {
            values.Add( control.Value.ToString( System.Globalization.DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern ) );
        }
    }

    //--------------------------------------------------------------------------------
    internal abstract class VEBase<T> : IEditor where T:Control, new()
    {
        /// <summary>
        /// The new() constraint on T lets every editor build its own control before the derived
        /// constructor configures it.
        /// </summary>
        public VEBase()
        {
            this.control = new T();
        }

        public System.Windows.Forms.Control GetControl()
        {
            return control;
        }

        /// <summary>
        /// Nulling the field makes a second call do nothing; GetControl returns null afterwards.
        /// </summary>
        public void DisposeControl()
        {
            if ( control != null )
            {
                control.Dispose();
                control = null;
            }
        }

        /// <summary>
        /// Keeps a reference to the caller's list, not a copy, so a later GetValues clears and
        /// refills that same list object.
        /// </summary>
        public virtual void SetValues( ValueList values )
        {
            this.values = values;
            SetValues();
        }

        /// <summary>
        /// Requires a prior SetValues call; if values is still null, Clear throws a
        /// NullReferenceException.
        /// </summary>
        public virtual ValueList GetValues()
        {
            values.Clear();
            RetrieveValues();
            return values;
        }

        /// <summary>
        /// Default validation accepts any input with an empty message; derived editors may override
        /// it.
        /// </summary>
        public virtual bool Validate( out string message )
        {
            message = string.Empty;

            return true;
        }

        protected abstract void SetValues();
        protected abstract void RetrieveValues();

        protected T         control;
        protected ValueList values;

        /// <summary>
        /// Parses with the current culture and returns def on failure, including for the empty
        /// string that callers pass when a value is missing.
        /// </summary>
        protected System.DateTime StrToDateTimeDef( string s, System.DateTime def )
        {
            System.DateTime datetime;
            if( !System.DateTime.TryParse( s, out datetime ) )
                datetime = def;
            return datetime;
        }
    };

    //--------------------------------------------------------------------------------
    internal class EditorFactory<T_IEditor, T_IValueFormatter> : IEditorFactory
        where T_IEditor : IEditor, new()
        where T_IValueFormatter : IValueFormatter, new()
    {
        public ValueEditorType GetEditorType()
        {
            return editorType;
        }

        public EditorFactory( ValueEditorType editorType )
        {
            this.editorType = editorType;
        }

        /// <summary>
        /// Each call returns a new editor, so callers own and must dispose their editor's control.
        /// </summary>
        public IEditor CreateEditor()
        {
            return new T_IEditor();
        }

        /// <summary>
        /// A new formatter is built for every call, so no formatter state carries over between
        /// calls.
        /// </summary>
        public string FormatValuesForDisplay( ValueList values )
        {
            T_IValueFormatter formatter = new T_IValueFormatter();
            return formatter.FormatValuesForDisplay( values );
        }

        public string FormatValueForSql( string value )
        {
            T_IValueFormatter formatter = new T_IValueFormatter();
            return formatter.FormatValueForSql( value );
        }

        private ValueEditorType editorType;
    }


}
