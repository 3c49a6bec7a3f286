/*
 * Lists where scheduler output is stored: file system, FTP or e-mail, each with a display label.
 */
using System.ComponentModel;

namespace MXreport.Scheduler
{
    public enum StorageType
    {
        [Description("File System")]
        FileSystem,

        [Description("FTP")]
        FTP,

        [Description("E-mail")]
        EMail
    }
}
