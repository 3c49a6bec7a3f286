using System.Collections.Generic;

namespace MXreport.BugReport {
	/// <summary>
	/// What an IBugSender delivers: the user's description of the problem and the folders whose
	/// files go with it.
	/// </summary>
	class BugInfo {
		public			string								Description {get; set;}
		public			List<DirInfo>						Folders {get;} = new List<DirInfo>();
	}
}
