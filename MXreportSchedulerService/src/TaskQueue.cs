/*
 * Runs queued scheduled report tasks, one entry at a time. For each report in a task it finds the
 * template, starts a separate MXreport.exe with command-line arguments built from the connection,
 * conditions and formats, and maps its exit code. Any output files found afterwards are collected
 * and passed to DeliverFiles, which sends them to local storage, FTP, a network share and e-mail
 * in that order, and then deletes them. Progress messages go out through the NewLogEntry event
 * with the task name prefixed, while process and FTP details go to the static Logger. A single
 * output-file list, kept for the whole task, drives delivery, failure mails and cleanup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Cyronex.UI.Preview;
using MXreport.Scheduler;
using MXreport.Types;
using Cyronex.Utils;
using Cyronex.Utils.DesignPatterns;
using Cyronex.Utils.Logger;
using static MXreport.Types.ReportDb;

namespace MXreport.SchedulerService
{
    internal class TaskQueue : ThreadedQueueBase<TaskQueueEntry>
    {
        protected override void ProcessItem(TaskQueueEntry item)
        {
            // Measures the whole task, across every report and the delivery step, for the final
            // "finished" entry.
            Stopwatch sw = Stopwatch.StartNew();

            Task task = item.Task;
            Log(task, "processing...", ServiceLogSeverity.Info);

            // Collects output files from every report of the task, not just the current one, so
            // delivery and cleanup run once after the loop.
            List<string> outputFiles = new List<string>();

            //Generate reports
            foreach (var report in item.Task.Reports)
            {
                var templateFileName = report.ReportPath;
                if (string.IsNullOrEmpty(templateFileName))
                {
                    // A stored path takes precedence; the database lookup by id is the fallback
                    // when the config has no path.
                    templateFileName = ReportDb.GetPathById_(report.ReportId);
                }
                if (string.IsNullOrEmpty(templateFileName))
                {
                    Log(task, "Report template was removed or not specified. Please check Task settings", ServiceLogSeverity.Warning);
                    // A report with no resolvable template is skipped, and the other reports of
                    // the task still run.
                    continue;
                }

                if (!File.Exists(templateFileName))
                {
                    Log(task, string.Format("Report template not found: {0}", Path.GetFileNameWithoutExtension(report.ReportPath)), ServiceLogSeverity.Warning);
                    continue;
                }

                // The same comma-separated format list is passed to every report of the task, for
                // example "Pdf,Xlsx" for two formats.
                var formats = string.Join(",", item.Task.OutputFormats.Select(x=>x.ToString()).ToArray());

                // The folder is named after the assembly that contains SchedulerService, for
                // example ".../Generated-Reports/<assembly file name>".
                string tmpFolder = Path.Combine(GlobalConstants.ApplicationDataPath, "Generated-Reports", Path.GetFileNameWithoutExtension(assembly.Location));
                if (!Directory.Exists(tmpFolder))
                {
                    Directory.CreateDirectory(tmpFolder);
                }
                // From here on tmpFolder is a base file name rather than a directory: MXreport
                // writes "<base>.<extension>" next to it, which is what the lookup after the run
                // expects.
                tmpFolder = Path.Combine(tmpFolder, Path.GetFileNameWithoutExtension(templateFileName));
                // Spaces replace the colons between time parts because colons are not allowed in
                // Windows file names. Two runs of the same template within one second get the same
                // base name, and --overwrite lets the second run replace the first.
                tmpFolder = tmpFolder + " - " + DateTime.Now.ToString(@"yyyy-MM-dd 'at' HH mm ss");

                StringBuilder sb = new StringBuilder();
                // GetConnectionArguments throws on a missing connection or address. The throw
                // happens outside the try below, so it leaves ProcessItem, and the later reports,
                // delivery and cleanup are skipped.
                sb.Append(GetConnectionArguments(item.Task.Connection));
                sb.Append(" --new_instance");
                sb.Append(" --overwrite");
                sb.Append(" --output:\"" + tmpFolder + "\"");
                sb.Append(" --template:\"" + templateFileName + "\"");
                sb.Append(" --format:\"" + formats + "\"");
                sb.Append(" --conditions:\"" + GetConditions(report, item.Task) + "\"");
                sb.Append(" --globaldatefilter:" + item.Task.ReportDateFilter.ToString());

                // Blocks this queue thread until MXreport exits: up to one minute for input idle
                // plus one hour for completion.
                MXreportErrorCode result = RunMXreportNewInstance(sb.ToString());
                if (result == MXreportErrorCode.Success)
                {
                    Log(task, string.Format("Report '{0}' was successfully generated", Path.GetFileNameWithoutExtension(templateFileName)), ServiceLogSeverity.Info);
                }
                else
                {
                    Log(task, string.Format("Failed to generate: '{0}' Error: {1}", Path.GetFileNameWithoutExtension(templateFileName), result.GetDescription()), ServiceLogSeverity.Error);
                    if(item.SmtpSettings != null && !string.IsNullOrEmpty(item.SmtpSettings.Host))
                    {
                        var emailBody = string.Format("Task:\t{0}\r\nReport:\t'{1}'\r\nError:\t{2}\r\nDate filter:\t{3}", task.Name, Path.GetFileNameWithoutExtension(templateFileName), result.GetDescription(), item.Task.ReportDateFilter.ToString());
                        string error;
                        // The attachments are whatever outputs earlier reports of this task have
                        // already produced. For the first report the list is still empty.
                        bool success = SmtpSender.SendMail(item.SmtpSettings,
                                                           task.Emails,
                                                           "[MXreport] Failed to generate reports for task: " + task.Name,
                                                           Encoding.UTF8,
                                                           emailBody,
                                                           Encoding.UTF8,
                                                           false,
                                                           outputFiles,
                                                           out error);
                        if (success)
                        {
                            Log(task, string.Format("Error report sent to: {0}", task.Emails), ServiceLogSeverity.Info);
                        }
                        else
                        {
                            Log(task, string.Format("Unable to send error message to: {0}\r\nError: {1}", task.Emails, error), ServiceLogSeverity.Warning);
                        }
                    }
                }

                // Checks every requested format, even when generation failed, so files a failed
                // run still wrote are delivered too. Each missing format only logs a warning.
                foreach (OutputReportType format in item.Task.OutputFormats)
                {
                    // Example: base "…/Sales - <timestamp>" with a format whose abbreviation is
                    // "pdf" gives "…/Sales - <timestamp>.pdf".
                    string outputFile = tmpFolder + '.' + format.GetAbbreviation();
                    if (File.Exists(outputFile))
                    {
                        outputFiles.Add(outputFile);
                    }
                    else
                    {
                        Log(task, string.Format("Unable to locate the file: {0}", outputFile), ServiceLogSeverity.Warning);
                    }
                }
            }

            //Deliver files
            try
            {
                //Do nothing if no new files was created

                if(outputFiles.Count > 0)
                    DeliverFiles(outputFiles, item);
                else
                    Log(task, "No reports were generated", ServiceLogSeverity.Warning);


            }
            catch (Exception ex)
            {
                Log(task, string.Format("Unable to deliver reports to all destinations: {0}", ex.Message), ServiceLogSeverity.Error);
            }
            finally
            {
                // Runs whether delivery succeeded or threw, so the generated files are removed
                // after each task.
                foreach(var file in outputFiles)
                {
                    FileUtils.DeleteLockedFile(file);
                }
            }


            sw.Stop();
            Log(task, string.Format("finished ({0})", sw.Elapsed.ToString(@"hh':'mm':'ss")), ServiceLogSeverity.Finish);
        }

        public delegate void LogEntryHandler(string message, ServiceLogSeverity severity);
        public event LogEntryHandler NewLogEntry;

        /// <summary>
        /// Messages are dropped when nothing is subscribed. A null task sends the bare message
        /// without the name prefix.
        /// </summary>
        public void Log(Task task, string message, ServiceLogSeverity severity)
        {
            if (NewLogEntry != null)
            {
                NewLogEntry(task != null ? task.Name + ": " + message : message, severity);
            }
        }

        private static string GetConditions(MXreport.Scheduler.ReportConfig report, Task task)
        {
            // The report config is serialised as one unformatted line of XML for the command line.
            var xml = report.ToXElement().ToString(SaveOptions.DisableFormatting);
            // Double quotes are backslash-escaped because the XML is wrapped in --conditions:"..."
            // and would otherwise end the quoted argument early.
            xml = xml.Replace("\"", "\\\"");
            return xml;
        }

        //Deliver files, trowing exception if unable to deliver either file
        private void DeliverFiles(List<string> outputFiles, TaskQueueEntry item)
        {
            Task task = item.Task;
            // Destinations run in a fixed order. Each optional one runs only when its setting is
            // present. An exception from one, such as File.Copy failing in the local copy, skips
            // every later destination and is caught in ProcessItem.
            if(!string.IsNullOrEmpty(task.LocalStoragePath))
            {
                CopyToLocalPath(outputFiles, task);
            }
            if(task.FtpServer != null)
            {
                UploadToFtp(outputFiles, task);
            }
            if(task.NetworkFolder != null)
            {
                CopyToNetworkFolder(outputFiles, task);
            }
            if(!string.IsNullOrEmpty(task.Emails))
            {
                if(item.SmtpSettings == null || string.IsNullOrEmpty(item.SmtpSettings.Host))
                {
                    Log(task, "Unable to send reports to emails — SMTP settings were not specified.", ServiceLogSeverity.Error);
                    // Returning here only skips e-mail, which is the last destination. It is
                    // logged rather than thrown, so ProcessItem still reports no delivery
                    // exception.
                    return;
                }
                SendReportsToEmails(outputFiles, item, task);
            }
        }

        private void SendReportsToEmails(List<string> outputFiles, TaskQueueEntry item, Task task)
        {
            string error = string.Empty;
            // Unlike the failure mail in ProcessItem, this call passes true for the flag argument
            // and sends all collected files as attachments.
            if (SmtpSender.SendMail(item.SmtpSettings, task.Emails, "[MXreport] reports generated for task: " + task.Name, Encoding.UTF8, "Please, see attachments.", Encoding.UTF8, true, outputFiles, out error))
            {
                Log(task, string.Format("Report(s) were successfully sent to following e-mails: {0}. SMTP host: {1}, port: {2}, auth: {3}", task.Emails, item.SmtpSettings.Host, item.SmtpSettings.Port, item.SmtpSettings.UseAuth), ServiceLogSeverity.Info);
                Thread.Sleep(5000);
            }
            else
            {
                Log(task, string.Format("Unable to send e-mails to: {0}. SMTP host: {1}, port: {2}, auth: {3}. Error: {4}", task.Emails, item.SmtpSettings.Host, item.SmtpSettings.Port, item.SmtpSettings.UseAuth, error), ServiceLogSeverity.Error);
            }
        }

        private void UploadToFtp(List<string> outputFiles, Task task)
        {
            try
            {
                var client = new FtpClient(task.FtpServer.Host,
                                           task.FtpServer.Login,
                                           task.FtpServer.Password);
                client.CurrentDirectory = task.FtpServer.Path;
                client.UsePassive = task.FtpServer.UsePassive;

                Logger.Info(string.Format("Uploading files to ftp. Host: {0}, Login: {1}, Pass: {2}, Dir: {3}, PassiveMode: {4}", client.Hostname, client.Username, "***", client.CurrentDirectory, client.UsePassive.ToString()));

                bool success = true;
                foreach (string filename in outputFiles)
                {
                    Logger.Info("Uploading file to FTP: " + filename);
                    // Because && short-circuits, Upload is not called again after the first failed
                    // upload, so the remaining files are skipped and one error is logged for all
                    // of them.
                    success = success && client.Upload(filename, "");
                }

                if (false == success)
                {
                    Log(task, "Unable to upload file to Ftp. Please, check your Ftp settings.", ServiceLogSeverity.Error);
                }
                else
                {
                    Log(task, "Report(s) were successfully uploaded to: " + task.FtpServer, ServiceLogSeverity.Info);
                }
            }
            catch (Exception ex)
            {
                Log(task, "Unable to upload files to Ftp. " + ex.Message, ServiceLogSeverity.Error);
            }
        }

        private void CopyToLocalPath(List<string> outputFiles, Task task)
        {
            if (!Directory.Exists(task.LocalStoragePath))
            {
                Directory.CreateDirectory(task.LocalStoragePath);
            }

            foreach (string filename in outputFiles)
            {
                // File.Copy without the overwrite flag throws if a file of that name is already in
                // the storage folder. The exception is not caught here and stops delivery to all
                // later destinations.
                File.Copy(filename, Path.Combine(task.LocalStoragePath, Path.GetFileName(filename)));
            }
            Log(task, string.Format("Report(s) were copied to: {1}", task.Name, task.LocalStoragePath), ServiceLogSeverity.Info);
        }

        private void CopyToNetworkFolder(List<string> outputFiles, Task task)
        {
            NetworkFolderUtils.Disconnect();

            string error = null;
            bool connected = false;
            // The do-while plus post-decrement allows up to six connection attempts: one, then
            // five retries while retryCount counts 5 down to 1. That is up to 30 seconds of
            // sleeping.
            int retryCount = 5;
            do
            {
                if (task.NetworkFolder.UseAuth)
                {
                    error = NetworkFolderUtils.Connect(task.NetworkFolder.Path, task.NetworkFolder.Login, task.NetworkFolder.Password);
                }
                else
                {
                    error = NetworkFolderUtils.Connect(task.NetworkFolder.Path, "", "");
                }

                if (!string.IsNullOrEmpty(error))
                {
                    Log(task, "Unable to copy report(s) to network folder: " + error, ServiceLogSeverity.Error);
                    Thread.Sleep(5000);
                }
                else
                {
                    connected = true;
                }

                if (connected)
                    break;

            } while (retryCount-- > 0);


            // The copy is tried even when every connect attempt failed. Any copy error is caught
            // and logged, so a network failure never stops the e-mail step.
            try
            {
                foreach (string filename in outputFiles)
                {
                    File.Copy(filename, Path.Combine(task.NetworkFolder.Path, Path.GetFileName(filename)));
                }

                Log(task, "Report(s) were copied to: " + task.NetworkFolder.Path, ServiceLogSeverity.Info);
            }
            catch (Exception ex)
            {
                Log(task, "Unable to copy report(s) to network folder: " + ex.Message, ServiceLogSeverity.Error);
            }
        }

        /// <summary>
        /// Resolved on each use. MXreport.exe is expected in the same directory as this assembly.
        /// </summary>
        private Assembly assembly => Assembly.GetAssembly(typeof(SchedulerService));
        internal MXreportErrorCode RunMXreportNewInstance(string arguments)
        {
            ProcessStartInfo pi = new ProcessStartInfo();
            pi.FileName = Path.Combine(Path.GetDirectoryName(assembly.Location), "MXreport.exe");
            pi.CreateNoWindow = true;
            pi.Arguments = arguments;

            Logger.Info("Starting the process: " + pi.FileName);

            // The process is started without redirected output, so the only result read back is
            // its exit code.
            Process process = Process.Start(pi);

            Logger.Info("Waiting for input idle...");

            // Give the new process one minute to idle (so we know the main window is up). Only
            // Windows has input idle; elsewhere WaitForInputIdle fails at once, so it is skipped.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT &&
                !process.WaitForInputIdle((int)TimeSpan.FromMinutes(1.0).TotalMilliseconds))
            {
                Logger.Error("WaitForInputIdle : failed");
                process.Kill();
                return MXreportErrorCode.InputIdleTimeout;
            }

            Logger.Info("Waiting for process...");

            // Give the process one hour to complete execution
            if (!process.WaitForExit((int)TimeSpan.FromHours(1.0).TotalMilliseconds))
            {
                Logger.Error("WaitForExit : failed");
                process.Kill();
                return MXreportErrorCode.MXreportProcessTimeout;
            }

            Logger.Info("Process completed");

            Array values = Enum.GetValues(typeof(MXreportErrorCode));
            // An exit code from 0 up to the value of the last member from Enum.GetValues is cast
            // to the enum. Anything else, such as -1, becomes UnspecifiedError.
            return process.ExitCode >= 0 && process.ExitCode <= (int)values.GetValue(values.Length - 1) ?
                            (MXreportErrorCode)process.ExitCode :
                            MXreportErrorCode.UnspecifiedError;
        }

        private string GetConnectionArguments(MXConnection connection)
        {
            // Both checks throw a TaskExecutionException instead of logging, so a task without a
            // usable connection ends inside ProcessItem's report loop.
            if (connection == null)
                throw new TaskExecutionException("Connection was not set");

            Logger.Info(connection.ToStringExt());

            if (string.IsNullOrEmpty(connection.MXAddress))
                throw new TaskExecutionException("MX address not set for");

            // User and password are quoted; the address and the external database values are not,
            // so they are passed as single unquoted tokens.
            string cmd = string.Format("--mxaddress:{0} --user:\"{1}\" --password:\"{2}\"", connection.MXAddress, connection.MXUser, connection.MXPassword);
            // --use_secure is always appended, whatever the connection settings.
            cmd += " --use_secure";
            if (connection.UseExternalArchive)
            {
                // External archive arguments are added only when UseExternalArchive is set;
                // otherwise MXreport gets only the address and credentials.
                cmd += string.Format(" --use_external --server:{0} --database:{1} --port:{2} --dbuser:{3} --dbpassword:{4}", connection.MySqlHost, connection.MySqlDb, connection.MySqlPort, connection.MySqlUser, connection.MySqlPassword);
            }
            return cmd;
        }
    }
}
