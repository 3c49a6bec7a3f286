/*
 * Builds the input control for a report parameter during a visit and stores it in Control for the
 * caller to read afterwards. Each Visit first resets Control to null. After a visit, Control
 * therefore holds only that parameter's control, or null when DisplayUI is off or the parameter is
 * a time-stamp or string parameter, which never get one. The time zone and connection string given
 * at construction go to the date-span and user-list controls. Every created control receives its
 * parameter through SetParameter.
 */
using System;
using System.Windows.Forms;

using MXreport.Types.CustomReportParameter;

namespace Cyronex.ReportBuilder.UI
{
    public class CreateControlVisitor : IParameterVisitor
    {
        public UIParameter Control { get; private set; }
        private TimeZoneInfo timeZone;
        private string connectionString;
        public CreateControlVisitor(TimeZoneInfo tz, string connectionString)
        {
            timeZone = tz;
            this.connectionString = connectionString;
            Control = null;
        }

        public void Visit(DateSpanParameter dataSpan)
        {
            // The reset comes before the DisplayUI check, so a control built for an earlier
            // parameter is never returned for this one.
            Control = null;
            if (dataSpan.DisplayUI)
            {
                Control = new DateSpanControl(timeZone);
                Control.SetParameter(dataSpan);
            }
        }

        public void Visit(TimeSpanParameter timeSpan)
        {
            Control = null;
            if (timeSpan.DisplayUI)
            {
                Control = new TimeSpanControl();
                Control.SetParameter(timeSpan);
            }
        }

        /// <summary>
        /// Time stamps get no control in any case; the reset alone keeps Control tied to this
        /// visit.
        /// </summary>
        public void Visit(TimeStampParameter timeStamp)
        {
            Control = null;
        }

        public void Visit(StringParameter stringParameter)
        {
            Control = null;
        }

        public void Visit(UserListParameter userListParameter)
        {
            Control = null;
            if (userListParameter.DisplayUI)
            {
                Control = new UserListControl(connectionString);
                Control.SetParameter(userListParameter);
            }
        }

        public void Visit(ExtensionParameter extensionParameter)
        {
            Control = null;
            if (extensionParameter.DisplayUI)
            {
                Control = new ExtensionControl();
                Control.SetParameter(extensionParameter);
            }
        }

        public void Visit(PresencesParameter arg)
        {
            Control = null;
            if (arg.DisplayUI)
            {
                Control = new PresencesControl();
                Control.SetParameter(arg);
            }
        }

        public void Visit(PresencesAgtParameter arg)
        {
            Control = null;
            if (arg.DisplayUI)
            {
                Control = new PresencesAgtControl();
                Control.SetParameter(arg);
            }
        }
    }
}
