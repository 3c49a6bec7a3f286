/*
 * Declares a single operation that sends a BugInfo and leaves the transport to implementers.
 */
namespace MXreport.BugReport {
	interface IBugSender {
		void Send(BugInfo bugInfo);
	}
}
