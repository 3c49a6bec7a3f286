/*
 * Exercises the scheduler service's report delivery against SMTP and FTP server processes started
 * from the repository's stubs folder. Each process gets a port found free beforehand. Each test
 * has its own temp folder: received mails land under mails as numbered text files, and the FTP
 * server serves the ftp folder. One test runs a whole task through SchedulerServiceCore and a pipe
 * client, then waits for the failure mail. The others call TaskQueue's private DeliverFiles by
 * reflection on a file the test writes, and compare the task log it raises. Dispose stops the
 * client and the service, kills the server processes and removes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using MXreport.Scheduler;
using MXreport.SchedulerService;
using MXreport.Types;
using Xunit;

namespace MXreport.Tests
{
  /// <summary>
  /// The scheduler service's report runs and deliveries, with the FTP and mail stand-ins of
  /// stubs/ftp and stubs/smtp on this machine. MXreport.exe is refused at the licence check, so
  /// it produces no files: the deliveries get files the test writes.
  /// </summary>
  [Collection(ProgramStateCollection.Name)]
  public class DeliveryTests : IDisposable
  {
    readonly string dir = Path.Combine(Path.GetTempPath(), "mxdelivery-" + Guid.NewGuid().ToString("N"));
    readonly List<Process> standIns = new List<Process>();
    /// <summary>
    /// The field initializers run before the constructor, so both ports are known when the servers
    /// are started there. The cast to uint matches the type of SmtpSettings.Port.
    /// </summary>
    readonly SmtpSettings smtp = new SmtpSettings { Host = "127.0.0.1", Port = (uint)FreePort(), SenderAddress = "mxreport@example.test" };
    readonly int ftpPort = FreePort();
    SchedulerServiceCore core;
    PipeClient client;

    string Mails => Path.Combine(dir, "mails");
    string FtpRoot => Path.Combine(dir, "ftp");

    public DeliveryTests()
    {
      Directory.CreateDirectory(Mails);
      Directory.CreateDirectory(Path.Combine(FtpRoot, "reports"));
      StartStandIn("/usr/bin/python3", "smtp/serve.py " + smtp.Port + " \"" + Mails + "\"", (int)smtp.Port);
      StartStandIn("/bin/bash", "ftp/serve.sh " + ftpPort + " \"" + FtpRoot + "\" mx secret", ftpPort);
    }

    public void Dispose()
    {
      // Both are null-conditional because only the whole-task test creates the pipe client and the
      // service core.
      client?.Stop();
      core?.Stop();
      foreach (var p in standIns)
        p.Kill();
      Directory.Delete(dir, true);
    }

    static int FreePort()
    {
      // Binding to port 0 lets the operating system choose a free loopback port. Stopping the
      // listener at once leaves that port for a server process to bind.
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      int port = ((IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();
      return port;
    }

    void StartStandIn(string program, string args, int port)
    {
      // Walks up from the test binaries' folder until it finds one containing stubs. That folder
      // becomes the working directory, because the script paths passed in are relative to it.
      var repoRoot = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
      while (!Directory.Exists(Path.Combine(repoRoot.FullName, "stubs")))
        repoRoot = repoRoot.Parent;
      standIns.Add(Process.Start(new ProcessStartInfo(program, args) { UseShellExecute = false, WorkingDirectory = Path.Combine(repoRoot.FullName, "stubs") }));
      // Polls with a TCP connect up to 100 times, 100 ms apart, which is about ten seconds. A
      // refused connect throws SocketException and the loop retries. The first connect that
      // succeeds returns.
      for (int i = 0; i < 100; i++, Thread.Sleep(100))
        try
        {
          using (new TcpClient("127.0.0.1", port))
            return;
        }
        catch (SocketException)
        {
        }
      throw new TimeoutException(program + " " + args + " does not answer");
    }

    string WaitForMail(int n, int seconds = 30)
    {
      // Mail number n is read from n.txt. After seconds times ten polls of 100 ms the file is read
      // anyway, so a mail that never came fails the test inside ReadAllText.
      string file = Path.Combine(Mails, n + ".txt");
      for (int i = 0; i < seconds * 10 && !File.Exists(file); i++)
        Thread.Sleep(100);
      return File.ReadAllText(file);
    }

    /// <summary>A file as MXreport.exe leaves it for the service: "&lt;template&gt; - &lt;time&gt;.&lt;format&gt;".</summary>
    string Report(string content)
    {
      // The fixed name matches the "<template> - <time>.<format>" form described above.
      string file = Path.Combine(dir, "Calls - 2024-03-01 at 06 00 00.pdf");
      File.WriteAllText(file, content);
      return file;
    }

    /// <summary>The delivery step of a task run, on the given produced files; returns the task's log.</summary>
    List<string> Deliver(Task task, params string[] files)
    {
      // A fresh queue per call. Its NewLogEntry messages are collected, and they are what the
      // tests compare. The queue entry carries the local SMTP settings, so the mail delivery goes
      // to the local server.
      var queue = new TaskQueue();
      var log = new List<string>();
      queue.NewLogEntry += (message, severity) => log.Add(message);
      // DeliverFiles is private, so its name and its (List<string>, TaskQueueEntry) parameters
      // must match for GetMethod and Invoke to succeed.
      typeof(TaskQueue).GetMethod("DeliverFiles", BindingFlags.NonPublic | BindingFlags.Instance)
        .Invoke(queue, new object[] { new List<string>(files), new TaskQueueEntry(task, DateTime.Now) { SmtpSettings = smtp } });
      return log;
    }

    [Fact]
    public void ATaskRunStartsMXreportWhichIsRefusedAndTheErrorIsMailed()
    {
      string configFile = Path.Combine(dir, "Scheduler.xml");
      // The configuration is filled with the mail server, a connection to the test database and
      // one task, then saved to the file that the service core reads.
      var config = SchedulerConfig.CreateFromFile(configFile, TimeZoneInfo.Local, null);
      config.SmtpSettings = smtp;
      var connection = new MXConnection
      {
        MXAddress = "127.0.0.1", MXUser = "admin", MXPassword = "mxadmin", UseExternalArchive = true,
        MySqlHost = TestDb.Host, MySqlPort = TestDb.Port, MySqlUser = TestDb.User, MySqlPassword = TestDb.Password, MySqlDb = TestDb.Database
      };
      config.MXConnections.Add(connection);
      // The Yesterday filter reappears in the failure mail's "Date filter" line checked below.
      var task = new Task("Calls", TimeZoneInfo.Local, null) { Connection = connection, Emails = "ops@example.test", ReportDateFilter = RelativeDate.Yesterday };
      task.OutputFormats.Add(Cyronex.UI.Preview.OutputReportType.Pdf);
      string template = Path.Combine(dir, "Calls.zrt");
      // The template only has to exist as the task's report file; its content is never used.
      File.WriteAllText(template, "<Template/>");
      task.Reports.Add(new ReportConfig(Guid.Empty, template));
      config.Tasks.Add(task);
      config.Save();

      core = new SchedulerServiceCore(configFile);
      client = new PipeClient(SchedulerConfig.PipeName);
      var log = new List<string>();
      // Log entries arrive on the pipe client's thread, so the list is locked here and again
      // wherever the test searches it.
      client.MessageReceived += m =>
      {
        var msg = ServiceMessage.FromXmlString(m);
        if (msg.Command == ServiceCommand.LogEntryAdded)
          lock (log) log.Add(ServiceLogEntry.FromXmlString(msg.Text).Message);
      };
      client.Connect();
      // One second earlier covers the file name's time being cut to whole seconds. For example, if
      // the task starts at 10:00:00.400, the stamp reads 10:00:00, and only the lowered bound of
      // 09:59:59.400 keeps it in range.
      var started = DateTime.Now.AddSeconds(-1);
      client.SendMessage(new ServiceMessage(ServiceCommand.RunTask, "Calls").ToXmlString());

      // Waits up to 120 seconds, because this path includes the service starting the report run
      // and failing it.
      string mail = WaitForMail(1, 120);
      Assert.Contains("To: ops@example.test\nSubject: [MXreport] Failed to generate reports for task: Calls\n", mail);
      Assert.Contains("Report:\t'Calls'\r\nError:\tMX connection failed\r\nDate filter:\tYesterday", mail);

      // The output file the run looked for is named after the template and a 24-hour time.
      string file = null;
      // The log line is polled for up to about five seconds, 50 ms apart, under the same lock as
      // the handler.
      for (int i = 0; i < 100 && file == null; i++, Thread.Sleep(50))
        lock (log) file = log.Find(e => e.StartsWith("Calls: Unable to locate the file: "));
      // The text after "Calls - " is parsed with a 24-hour HH pattern. A 12-hour stamp taken at 3
      // pm would read 03 and fall outside the range.
      var stamp = DateTime.ParseExact(Path.GetFileNameWithoutExtension(file).Substring("Calls - ".Length), "yyyy-MM-dd 'at' HH mm ss", CultureInfo.InvariantCulture);
      Assert.InRange(stamp, started, DateTime.Now);
    }

    [Fact]
    public void ProducedFilesGoToTheFolderFtpNetworkFolderAndEmails()
    {
      string file = Report("%PDF calls");
      string name = Path.GetFileName(file);
      // The port travels in Host after a colon. Passive mode is used for the upload.
      var task = new Task("Calls", TimeZoneInfo.Local, null)
      {
        LocalStoragePath = Path.Combine(dir, "local"),
        FtpServer = new FtpServerSettings { Host = "127.0.0.1:" + ftpPort, Login = "mx", Password = "secret", Path = "reports", UsePassive = true },
        NetworkFolder = new NetworkFolderSettings { Path = Directory.CreateDirectory(Path.Combine(dir, "share")).FullName },
        Emails = "ops@example.test, boss@example.test",
      };

      var log = Deliver(task, file);

      Assert.Equal("%PDF calls", File.ReadAllText(Path.Combine(dir, "local", name)));
      Assert.Equal("%PDF calls", File.ReadAllText(Path.Combine(FtpRoot, "reports", name)));
      Assert.Equal("%PDF calls", File.ReadAllText(Path.Combine(dir, "share", name)));
      Assert.Contains("To: ops@example.test, boss@example.test\nSubject: [MXreport] reports generated for task: Calls\nAttachments: " + name + "\n", WaitForMail(1));
      // The count is pinned at four, so any extra or missing log message from these deliveries
      // fails the test.
      Assert.Equal(4, log.Count);
    }

    [Fact]
    public void AnFtpServerThatRefusesTheLoginDoesNotStopTheOtherDeliveries()
    {
      string file = Report("%PDF calls");
      var task = new Task("Calls", TimeZoneInfo.Local, null)
      {
        LocalStoragePath = "",
        FtpServer = new FtpServerSettings { Host = "127.0.0.1:" + ftpPort, Login = "mx", Password = "wrong", Path = "reports", UsePassive = true },
        NetworkFolder = new NetworkFolderSettings { Path = Directory.CreateDirectory(Path.Combine(dir, "share")).FullName },
      };

      var log = Deliver(task, file);

      Assert.Equal(new[] { "Calls: Unable to upload file to Ftp. Please, check your Ftp settings.", "Calls: Report(s) were copied to: " + task.NetworkFolder.Path }, log);
      // The refused login must leave nothing behind in the FTP folder.
      Assert.Empty(Directory.GetFiles(Path.Combine(FtpRoot, "reports")));
    }
  }
}
