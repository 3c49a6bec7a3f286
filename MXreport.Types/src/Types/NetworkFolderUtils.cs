/*
 * Connects to and disconnects from UNC disk shares through the Windows WNet API in Mpr.dll, either
 * with given credentials or through the system's own prompt. Each path that connects is recorded
 * in a static set shared by all callers for the life of the process. Disconnect later cancels
 * every recorded path at once. Failure codes are turned into readable text through FormatMessage.
 */
namespace MXreport.Types
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    public class NetworkFolderUtils
    {
        /// <summary>
        /// Win32 values for the WNet calls; Connect uses RESOURCETYPE_DISK and the
        /// interactive/prompt flags, and Disconnect passes CONNECT_UPDATE_PROFILE.
        /// </summary>
        const int RESOURCE_CONNECTED = 0x00000001;
        const int RESOURCE_GLOBALNET = 0x00000002;
        const int RESOURCE_REMEMBERED = 0x00000003;
        const int RESOURCETYPE_ANY = 0x00000000;
        const int RESOURCETYPE_DISK = 0x00000001;
        const int RESOURCETYPE_PRINT = 0x00000002;
        const int RESOURCEDISPLAYTYPE_GENERIC = 0x00000000;
        const int RESOURCEDISPLAYTYPE_DOMAIN = 0x00000001;
        const int RESOURCEDISPLAYTYPE_SERVER = 0x00000002;
        const int RESOURCEDISPLAYTYPE_SHARE = 0x00000003;
        const int RESOURCEDISPLAYTYPE_FILE = 0x00000004;
        const int RESOURCEDISPLAYTYPE_GROUP = 0x00000005;
        const int RESOURCEUSAGE_CONNECTABLE = 0x00000001;
        const int RESOURCEUSAGE_CONTAINER = 0x00000002;
        const int CONNECT_INTERACTIVE = 0x00000008;
        const int CONNECT_PROMPT = 0x00000010;
        const int CONNECT_REDIRECT = 0x00000080;
        const int CONNECT_UPDATE_PROFILE = 0x00000001;
        const int CONNECT_COMMANDLINE = 0x00000800;
        const int CONNECT_CMD_SAVECRED = 0x00001000;
        const int CONNECT_LOCALDRIVE = 0x00000100;

        /// <summary>
        /// Sequential layout so the marshaller passes the fields in the order of the native
        /// NETRESOURCE structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class NETRESOURCE
        {
            public int dwScope = 0;
            public int dwType = 0;
            public int dwDisplayType = 0;
            public int dwUsage = 0;
            public String lpLocalName = "";
            public String lpRemoteName = "";
            public String lpComment = "";
            public String lpProvider = "";
        }
        //--------------------------------------------------------------------------------------------------------------------
        [DllImport("Mpr.dll")]
        private static extern int WNetUseConnection( IntPtr hwndOwner,
                                                     NETRESOURCE lpNetResource,
                                                     String lpPassword,
                                                     String lpUserID,
                                                     int dwFlags,
                                                     String lpAccessName,
                                                     String lpBufferSize, 
                                                     String lpResult );

        //--------------------------------------------------------------------------------------------------------------------
        [DllImport("Mpr.dll")]
        private static extern int WNetCancelConnection2(String lpName, int dwFlags, bool fForce);

        //--------------------------------------------------------------------------------------------------------------------
        [DllImport("Kernel32.dll")]
        public static extern int FormatMessage(int Flags, IntPtr Source, int MessageID, int LanguageID, System.Text.StringBuilder Buffer, int Size, IntPtr Args);

        //--------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Имена подсоединённых сетевых ресурсов.
        /// </summary>
        private static HashSet<String> connected_ = new HashSet<string>();

        //--------------------------------------------------------------------------------------------------------------------
        public static String Connect(String remoteUNC, String username, String password)
        {
            // Uses the given credentials and never shows a prompt.
            return Connect(remoteUNC, username, password, false);
        }
        //--------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Obtains a description of the last error sent by this assembly.
        /// </summary>
        /// <param name="ErrorCode">The error code that was last sent.</param>
        /// <returns>Description of error from the KERNEL32.DLL if there is one, otherwise this will be blank.</returns>
        public static String GetErrorMessage(int ErrorCode)
        {
            // Flags 0x1000 and 0x200 ask for the system message text for the code without
            // substituting inserts; the buffer holds 256 characters.
            System.Text.StringBuilder lpBuffer = new System.Text.StringBuilder(0x100);
            //This gets the instance of the error message from the KERNEL32.DLL to be parsed and read by the ErrorMessage
            if (FormatMessage(0x1000 | 0x200, IntPtr.Zero, ErrorCode, 0, lpBuffer, lpBuffer.Capacity, IntPtr.Zero) > 0)
            {
                int i;
                // Trims trailing whitespace, control characters and periods, then appends exactly
                // one period. A text ending in ".\r\n" therefore ends in a single "." Index 0 is
                // never tested.
                for (i = lpBuffer.Length - 1; i > 0; i--)
                {
                    if (lpBuffer[i] > 32 && lpBuffer[i] != '.') break;
                }
                lpBuffer.Length = i + 1;
                lpBuffer.Append('.');
                return lpBuffer.ToString();
            }
            // No system text for the code gives an empty string.
            return "";
        }
        //--------------------------------------------------------------------------------------------------------------------
        /// <param name="remoteUNC">UNC path of the network folder</param>
        /// <param name="username">user name</param>
        /// <param name="password">password </param>
        /// <param name="promptUser">show password-sharing dialog box</param>
        public static String Connect(String remoteUNC, String username, String password, bool promptUser)
        {
            // Only the type and remote name are set; the empty local name means no drive letter is
            // mapped.
            NETRESOURCE nr = new NETRESOURCE();
            nr.dwType = RESOURCETYPE_DISK;
            nr.lpRemoteName = remoteUNC;

            int ret;
            // With promptUser the supplied credentials are ignored and Windows asks for them.
            if (promptUser)
                ret = WNetUseConnection(IntPtr.Zero, nr, "", "", CONNECT_INTERACTIVE | CONNECT_PROMPT, null, null, null);
            else
                ret = WNetUseConnection(IntPtr.Zero, nr, password, username, 0, null, null, null);
            // Returns null on success, otherwise the message for the code, which may be empty.
            if (ret == 0)
            {
                // Recorded so Disconnect can cancel it; the set keeps one entry per path however
                // often it connects.
                connected_.Add(remoteUNC);
                return null;
            }

            return GetErrorMessage(ret);
        }

        //----------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Отключить все  подсоединённые диски.
        /// </summary>
        public static void Disconnect()
        {
            // Cancels each recorded connection without forcing it and ignores the results. The set
            // is cleared anyway, so a path that stayed connected is not tried again.
            foreach(String path in connected_)
                WNetCancelConnection2(path, CONNECT_UPDATE_PROFILE, false);
            connected_.Clear();
        }
    } // NetworkFolderUtils

}
