using System;
using System.IO;

namespace MXreport.BugReport
{
    /// <summary>
    /// Delivers a bug report as a folder the user can pass on to support: the description in
    /// Description.txt and a copy of each collected folder under its DestDir.
    /// </summary>
    class FolderBugSender : IBugSender
    {
        public FolderBugSender(string folder)
        {
            Folder = folder;
        }

        public string Folder { get; }

        public void Send(BugInfo bugInfo)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "Description.txt"), bugInfo.Description ?? string.Empty);
            foreach (DirInfo dir in bugInfo.Folders)
                CopyFiles(dir.SourceDir, Path.Combine(Folder, dir.DestDir), dir.SearchPattern, dir.CopySubDirs);
        }

        static void CopyFiles(string source, string dest, string pattern, bool subDirs)
        {
            if (!Directory.Exists(source))
                return;
            Directory.CreateDirectory(dest);
            foreach (string file in Directory.GetFiles(source, pattern))
                File.Copy(file, Path.Combine(dest, Path.GetFileName(file)), true);
            if (subDirs)
                foreach (string dir in Directory.GetDirectories(source))
                    CopyFiles(dir, Path.Combine(dest, Path.GetFileName(dir)), pattern, true);
        }
    }
}
