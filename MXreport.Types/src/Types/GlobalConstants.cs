/*
 * Holds the program-wide file extensions, folder names and paths. Paths are expression-bodied
 * properties, so they are rebuilt on every read rather than cached. ApplicationDataPath, under the
 * machine-wide common application data folder, is the base for SchedulerConfig and
 * RootReportsPath, while InternalDataPath and DocumentationFile build on ExecutablePath, the
 * current application domain's base directory.
 */
namespace MXreport.Types
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    /// <summary>
    /// Static and stateless apart from FreeReportsFolderList, which any caller can change at run
    /// time.
    /// </summary>
    public static class GlobalConstants
    {
        /// <summary>
        /// Path: C:\ProgramData\Cyronex\MXreport\
        /// </summary>
        public static String ApplicationDataPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Cyronex\MXreport\");
        //------------------------------------------------------------------------------------------------------------------
        public const String ReportTemplateExt = ".zrt";
        public const String CustomReportTemplateExt = ".frx";
        //------------------------------------------------------------------------------------------------------------------
        public const String RootReportsFolder = "Reports";
        /// <summary>
        /// Mutable shared list; changes are seen by every caller.
        /// </summary>
        public static List<string> FreeReportsFolderList = new List<String>() { "MXAdmin" };
        /// <summary>
        /// Path.Combine joins the file name onto the application data folder, so this resolves to
        /// Scheduler.xml inside the MXreport subfolder whichever directory the program starts from.
        /// </summary>
        public static String SchedulerConfig => Path.Combine(ApplicationDataPath, "Scheduler.xml");
        //------------------------------------------------------------------------------------------------------------------
        public static String RootReportsPath => Path.Combine(ApplicationDataPath, RootReportsFolder);
        //------------------------------------------------------------------------------------------------------------------
        public static String InternalDataPath => Path.Combine(ExecutablePath, @"data\");
        /// <summary>
        /// Name of the mutex shared by all instances of the application on the machine.
        /// </summary>
        public const  String ApplicationGlobalMutexName = "MXreportApplicationGlobalMutex";
        //------------------------------------------------------------------------------------------------------------------
        public static String ExecutablePath => AppDomain.CurrentDomain.BaseDirectory;
        //------------------------------------------------------------------------------------------------------------------
        public static String DocumentationFile => Path.Combine(ExecutablePath, @"MXreportUserManual.pdf");
    }
}
