/*
 * Holds the argument names MXreport.exe recognises and builds the usage text printed for them.
 * ParamNames holds each name without the leading "--" or the ":value" part, while the help text
 * spells every argument out in full. Nothing links the constants to the text, so renaming or
 * adding a constant means editing the help lines by hand too.
 */
using System;

namespace MXreport
{
    /// <summary>
    /// Arguments of MXreport.exe, written "--name", "--name:value" or "--name:"quoted value"" (as
    /// the scheduler service builds them), and the help text that lists them.
    /// </summary>
    public static class CommandLineHelper
    {
        /// <summary>
        /// Each value is the argument as typed after "--". The constants named MySql... hold the
        /// names that the help text lists under the MXarchive database settings.
        /// </summary>
        public static class ParamNames
        {
            public const string MXAddress = "mxaddress";
            public const string MXUser = "user";
            public const string MXPassword = "password";
            public const string UseSecure = "use_secure";
            public const string UseExternalArchive = "use_external";
            public const string MySqlHost = "server";
            public const string MySqlDatabase = "database";
            public const string MySqlPort = "port";
            public const string MySqlUser = "dbuser";
            public const string MySqlPassword = "dbpassword";
            public const string EnforceNewInstance = "new_instance";
            public const string Template = "template";
            public const string Output = "output";
            public const string Format = "format";
            public const string Overwrite = "overwrite";
            public const string Conditions = "conditions";
            public const string GlobalDateFilter = "globaldatefilter";
            public const string Debug = "debug";
            public const string Help = "help";
        }

        public static string GetCommandLineHelpText()
        {
            // The lines are joined with Environment.NewLine, so there is no trailing line break
            // and each "" gives a blank line between groups. Descriptions start in one column
            // padded with spaces, so an argument longer than the padding pushes its description
            // out of line. Arguments shown without ":<...>" are switches that take no value.
            return String.Join(Environment.NewLine,
                "MXreport [arguments]",
                "",
                "Connection:",
                "  --mxaddress:<address>      address of the MX",
                "  --user:<login>             MX user",
                "  --password:<password>      MX password",
                "  --use_secure               connect to the MX database securely",
                "  --use_external             read the calls from an external MXarchive database:",
                "  --server:<host>            MXarchive host",
                "  --port:<port>              MXarchive port",
                "  --database:<name>          MXarchive database",
                "  --dbuser:<login>           MXarchive user",
                "  --dbpassword:<password>    MXarchive password",
                "",
                "Report generation:",
                "  --template:<file>          report template (.zrt or .frx)",
                "  --output:<path>            output file path without extension",
                "  --format:<formats>         comma-separated list: Pdf, ExcelXml, Excel2007, Html, CvsFormatted, CsvDataOnly",
                "  --overwrite                overwrite existing output files",
                "  --conditions:<xml>         report conditions (<report><condition .../></report>)",
                "  --globaldatefilter:<date>  relative date for the report's global date span, e.g. Yesterday, LastWeek",
                "",
                "Other:",
                "  --new_instance             start even if MXreport is already running",
                "  --debug                    save intermediate data for debugging",
                "  --help, --h                show this text");
        }
    }
}
