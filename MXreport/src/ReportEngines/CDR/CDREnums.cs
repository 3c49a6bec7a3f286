/*
 * Defines three enums: call direction with -1 marking Undefined, merge status, and the code for
 * how a session ended.
 */
namespace MXreport.ReportEngines.CDR {
	internal enum CallDirection {
		Undefined			= -1,
		Internal			= 0,
		Inbound				= 1,
		Outbound			= 2,
		ForwardedOut		= 3,
		Unknown				= 4,
	}

	public enum MergeStatus {
		None,
		FirstMerge,
		LastMerge,
		MergeResult,
	}

	public enum SessionTerminationCode {
		EndOfCall,
		Transfer,
		TransferToVM,
		Merge,
		Split,
	}
}
