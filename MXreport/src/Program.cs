using System;
using System.Threading;
using System.Windows.Forms;
using Cyronex.ReportBuilder;
using Cyronex.Utils;
using Cyronex.Utils.Logger;
using Cyronex.Win32;
using MXreport.InternalClasses;

namespace MXreport
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            // Declared outside the try so the finally can dispose it even when creation or parsing
            // throws; it stays null if creation fails.
            Mutex reportAppMutex = null;
            bool ownsReportAppMutex = false;

            try
            {
                reportAppMutex = SysUtils.CreateGlobalMutex(false, "MXreportApplicationGlobalMutex");

                //Parse the command line
                if (!CommandLineParser.Instance.Parse(args))
                    throw new ApplicationException("Error in command line arguments.");

                // Help is handled before the single-instance check, so asking for help works even
                // while another copy is running.
                if (MainForm.ShowHelpMessage(false))
                    return 0;

                //Run the application if a new instance is enforced or no other instance holds the global mutex.
                if (CommandLineParser.Instance.ParamExists(CommandLineHelper.ParamNames.EnforceNewInstance) ||
                    (ownsReportAppMutex = reportAppMutex.WaitOne(TimeSpan.Zero, true)))
                {
                    // Run executes while the mutex is held (unless a new instance was enforced),
                    // so the mutex is disposed only after the main window closes.
                    return Run(args);
                }
                //Application is already open
                API.PostMessage((IntPtr)0xFFFF, MainForm.WM_SHOW_MXREPORT, 0, 0);

                // OK is the only button, so this branch always returns 13; the fall-through to
                // exit code 1 is reached only after an exception.
                if (MessageBox.Show("Another instance of MxReport is already running",
                    "Unable to run new instance", MessageBoxButtons.OK, MessageBoxIcon.Hand) == DialogResult.OK)
                {
                    return 13; // Application already running.
                }
            }
            catch (Exception e)
            {
                Logger.Fatal("Application instance initialization error: " + e, nameof(Main));
            }
            finally
            {
                // Ownership taken by WaitOne is released before disposing the handle.
                if (reportAppMutex != null)
                {
                    if (ownsReportAppMutex)
                        reportAppMutex.ReleaseMutex();
                    reportAppMutex.Dispose();
                }
            }

            // Reached only after a caught exception; the marker text tells a calling script which
            // stage failed.
            Console.Write("UnspecifiedError_1"); // Something else bad happened here... Unspecified error.
            return 1;
        }

        private static int Run(string[] args)
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                if (!GD.Instance.ConnectionManager.TryToConnectUsingCommandLine())
                {
                    // A server address on the command line means unattended use, so a failed
                    // connection exits with code 2 instead of falling back to the login dialog.
                    if (CommandLineParser.Instance.ParamExists(CommandLineHelper.ParamNames.MXAddress))
                        return 2; // Error in input parameters.

                    if (new LoginForm().ShowDialog() != DialogResult.OK)
                    {
                        Logger.Info("Login canceled");
                        return 0;
                    }
                }

                try
                {
                    if (!GD.Instance.LoadData())
                        return 3; // Error loading database
                }
                catch (Exception e)
                {
                    Logger.Error("GD.Instance.LoadData() Error: " + e.Message, nameof(Run));
                    Console.Write("UnspecifiedError_2"); // Something else bad happened here... Unspecified error.
                    return 1;
                }

                try
                {
                    //If the "ShowUI" flag is false, run this application from the command line
                    if (!GD.ShowUI)
                        return (int)ReportAutoRunner.RunUsingCommandLine();
                }
                catch (Exception e)
                {
                    Logger.Error("Error executing command line: " + e.Message);
                    Console.Write("UnspecifiedError_3"); // Something else bad happened here... Unspecified error.
                    return 1;
                }

                Application.Run(new MainForm());
            }
            finally
            {
                // Runs on every exit path of Run, including the early returns 0, 2 and 3.
                GD.Instance.Dispose();
            }

            return 0;
        }
    }
}
