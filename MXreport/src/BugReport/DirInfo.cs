/*
 * Holds one directory copy's settings: source and destination paths, a file pattern that defaults
 * to "*.*", and a subdirectory flag that is off by default.
 */
namespace MXreport.BugReport {
	class DirInfo {
		public			string								SourceDir {get; set;}
		public			string								DestDir {get; set;}
		public			string								SearchPattern {get; set;}
		public			bool								CopySubDirs {get; set;}

		public DirInfo(string sourceDir, string destDir, string searchPattern = "*.*", bool copySubDirs = false) {
			SourceDir = sourceDir;
			DestDir = destDir;
			SearchPattern = searchPattern;
			CopySubDirs = copySubDirs;
		}
	}
}
