/*
 * An internal enum of scheduler service states, each carrying Description text; Unknown is zero,
 * so it is the default value of an unset field.
 */
using System.Reflection;
using System.ComponentModel;

namespace MXreport.Scheduler
{
	[Obfuscation (Feature = "renaming", ApplyToMembers = true)]
	internal enum SchedulerServiceStatus {
		[Description ("Unknown service status")]		Unknown,
		[Description ("Service is not installed")]		NotInstalled,
		[Description ("Service has been stopped")]		Stopped,
		[Description ("Not connected")]					NotConnected,
		[Description ("Paused")]						Paused,
		[Description ("Running")]						Running
	}
}
