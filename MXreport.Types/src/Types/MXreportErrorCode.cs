/*
 * Enumerates the outcomes of a report generation run, from success through connection, data,
 * output-file, timeout and process-start failures, each with a readable message in its
 * Description. Success is the only member with value zero, so a zero code means the report was
 * generated.
 */
using System.IO.Compression;
using System.Linq;

using Cyronex.Utils;

namespace MXreport.Types
{
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public enum MXreportErrorCode
    {
        /// <summary>
        /// Members after Success take implicit values counting up by one, so FileAlreadyExists is 8
        /// and UnableToRunNewInstance is 13; inserting or reordering a member renumbers every
        /// member after it.
        /// </summary>
        [System.ComponentModel.Description("Report successfully generated")]
        Success = 0,

        [System.ComponentModel.Description("Unspecified error occurred")]
        UnspecifiedError,

        [System.ComponentModel.Description("MX connection failed")]
        ConnectionFailed,

        [System.ComponentModel.Description("Failed to init internal data")]
        InitDataFailed,

        [System.ComponentModel.Description("Report file was not specified")]
        TemplateNotSpecified,

        [System.ComponentModel.Description("Output file was not specified")]
        OutputPathNotSpecified,

        [System.ComponentModel.Description("Failed to retrieve data from database")]
        FailedToRetrieveDataFromDb,

        [System.ComponentModel.Description("Failed to generate report")]
        FailedToGenerateReport,

        [System.ComponentModel.Description("Output file already exists")]
        FileAlreadyExists,

        [System.ComponentModel.Description("Report conditions are inconsistent")]
        ReportConditionsInconsistent,

        [System.ComponentModel.Description("Input idle timeout occured")]
        InputIdleTimeout,

        [System.ComponentModel.Description("MXreport failed to generate report within given time")]
        MXreportProcessTimeout,

        [System.ComponentModel.Description("Fatal error occurred")]
        FatalError,

        [System.ComponentModel.Description("Unable to run new instance of MXreport application")]
        UnableToRunNewInstance
    }
}
