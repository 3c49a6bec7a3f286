/*
 * Tests the MX login against a test MX server and the test database as the external archive. Both
 * the connection object and mfa are driven directly, and one test runs MXreport.exe from the
 * command line. The one-time-code dialog is modal, so AnswerOtc answers it from a timer. Each test
 * clears the registry key where trusted devices are stored, so a stored trust never carries over
 * between tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using MXreport.InternalClasses;
using MXreport.Types;
using Xunit;

namespace MXreport.Tests
{
  /// <summary>
  /// The MX login against the MX stand-in (stubs/mx, started by stubs/setup.sh) and the test MariaDB as
  /// the external archive.
  /// </summary>
  public class LoginTests
  {
    // The stand-in's settings; a copy of stubs/mx/mx.conf sits next to MXreport2MX.dll.
    static readonly Dictionary<string, string> Mx = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mx.conf"))
      .Where(l => l.Contains("=") && !l.StartsWith("#")).ToDictionary(l => l.Split('=')[0], l => l.Substring(l.IndexOf('=') + 1));

    /// <summary>
    /// Passing false makes the delete quiet when the key does not exist.
    /// </summary>
    public LoginTests()
    {
      // Each test starts without a trusted device stored for the MX.
      Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Cyronex\MxReport\MFA\" + Mx["address"], false);
    }

    /// <summary>
    /// Only the MX password varies between tests; the MX address, the user and the database
    /// settings come from mx.conf and TestDb.
    /// </summary>
    static MXConnection Connection(string password) => MXConnection.FromParameters(Mx["address"], Mx["user"], password, true,
      true, TestDb.Host, TestDb.Port, TestDb.User, TestDb.Password, TestDb.Database);

    /// <summary>Has the one-time-code dialog, once it opens, answered by <paramref name="answer"/> (until disposed).</summary>
    static IDisposable AnswerOtc(Action<otcForm> answer)
    {
      // A WinForms timer ticks on the UI thread, so it keeps firing while the modal dialog's
      // message loop runs.
      Timer timer = new Timer { Interval = 100 };
      timer.Tick += (s, e) =>
      {
        otcForm form = Application.OpenForms.OfType<otcForm>().FirstOrDefault(f => f.Visible);
        if (form == null) return;
        // The timer is disposed before answering, so a tick cannot answer the same dialog a second
        // time.
        timer.Dispose();
        answer(form);
        // An answer that leaves the dialog open, such as an empty one, gets it cancelled so the
        // login call under test can return.
        if (form.DialogResult == DialogResult.None) form.DialogResult = DialogResult.Cancel;
      };
      timer.Start();
      // Returned so a using block stops the timer even when no dialog ever opens.
      return timer;
    }

    static void EnterCode(otcForm form, string code, bool trust = false)
    {
      // The dialog has exactly one text box and one "trust this device" check box; Single throws
      // if that changes.
      form.Controls.OfType<TextBox>().Single().Text = code;
      form.Controls.OfType<CheckBox>().Single().Checked = trust;
      ((Button)form.AcceptButton).PerformClick();
    }

    [Fact]
    public void Login_PassesTheOneTimeCodeAndTheDatabase_AndIsRefusedAtTheLicenceCheck()
    {
      using (ConnectionManager manager = new ConnectionManager())
      {
        // Collects each progress step reported by Connect, so the last one shows how far the login
        // got.
        List<string> steps = new List<string>();
        using (AnswerOtc(form => EnterCode(form, Mx["otc"])))
          Assert.False(manager.Connect(Connection(Mx["password"]), steps.Add));

        // The login got past the code and the database and stopped at the licence step.
        Assert.Equal("License verification...", steps.Last());
        Assert.True(manager.DbVersion >= 162);
        Assert.False(manager.IsLicenseValid);
        Assert.Equal(manager.LicenseValidationMessage, manager.ErrorMessage);
        Assert.False(manager.CDRReportAllowed || manager.ICCReportAllowed);
      }
    }

    [Fact]
    public void Login_WithAWrongPassword_IsRefusedByTheMfaLogin()
    {
      using (ConnectionManager manager = new ConnectionManager())
      {
        // No dialog answerer is set up, because the wrong password is refused before any one-time
        // code is asked.
        Assert.False(manager.Connect(Connection("wrong")));
        Assert.EndsWith("Login/password error or user is not an Administrator", manager.ErrorMessage);
      }
    }

    [Fact]
    public void OneTimeCode_AWrongCodeIsShown_ThenTheRightOneLogsIn()
    {
      string shown = null;
      using (AnswerOtc(form =>
      {
        EnterCode(form, "000000");
        // The error is read from the single red label after the wrong code.
        shown = form.Controls.OfType<Label>().Single(l => l.ForeColor == System.Drawing.Color.Red).Text;
        EnterCode(form, Mx["otc"]);
      }))
        Assert.Equal(1, new mfa(Mx["address"], Mx["user"], Mx["password"]).status);
      Assert.Equal("Wrong one-time code", shown);
    }

    [Fact]
    public void OneTimeCode_Resend_EndsTheLoginWithANewCodeSent()
    {
      using (AnswerOtc(form => form.Controls.OfType<Button>().Single(b => b.Text == "Resend").PerformClick()))
        Assert.Equal(2, new mfa(Mx["address"], Mx["user"], Mx["password"]).status);
    }

    [Fact]
    public void OneTimeCode_ATrustedDevice_LogsInWithoutACode()
    {
      // Ticking the trust box stores the device under the registry key the constructor clears.
      using (AnswerOtc(form => EnterCode(form, Mx["otc"], trust: true)))
        Assert.Equal(1, new mfa(Mx["address"], Mx["user"], Mx["password"]).status);

      // Asked for a code, the dialog is cancelled and the login fails.
      using (AnswerOtc(form => { }))
        Assert.Equal(1, new mfa(Mx["address"], Mx["user"], Mx["password"]).status);
    }

    [Fact]
    public void CommandLineLogin_SkipsTheMfa_AndIsRefusedAtTheLicenceCheck_WithExitCode2()
    {
      // The command line takes the MX and database settings from mx.conf and TestDb.
      string args = $"--mxaddress:{Mx["address"]} --user:{Mx["user"]} --password:{Mx["password"]} --use_external --server:{TestDb.Host}"
        + $" --port:{TestDb.Port} --database:{TestDb.Database} --dbuser:{TestDb.User} --dbpassword:{TestDb.Password} --new_instance";
      // The log file is named by the current day, so the test searches the log the run writes to.
      string log = Cyronex.Utils.Logger.Logger.LogPath + "MXreport_" + DateTime.Now.ToString("yyyyMMdd") + ".log";
      // Remembers the log's length so that only text written by this run is searched.
      long logStart = File.Exists(log) ? new FileInfo(log).Length : 0;

      using (Process mxreport = Process.Start(new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MXreport.exe") + " " + args) { UseShellExecute = false }))
      {
        // Waits up to two minutes; exit code 2 is the licence refusal.
        Assert.True(mxreport.WaitForExit(120000));
        Assert.Equal(2, mxreport.ExitCode);
      }
      using (FileStream stream = File.OpenRead(log))
      {
        stream.Position = logStart;
        Assert.Contains("License verification error", new StreamReader(stream).ReadToEnd());
      }
    }
  }
}
