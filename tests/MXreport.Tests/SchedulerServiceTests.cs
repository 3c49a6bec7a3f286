/*
 * Runs the scheduler service core against a configuration written to a temporary folder and talks
 * to it through a PipeClient, as a client would. Every message from the service is parsed and
 * stored in a shared list. Ask sends a command and waits for the reply carrying the same Id, while
 * WaitForLog watches for a log entry with a given text. The registry pause flag is captured when
 * the test object is built and restored in Dispose, and each test starts the service itself after
 * writing its tasks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Win32;
using MXreport.Scheduler;
using MXreport.SchedulerService;
using Xunit;

namespace MXreport.Tests
{
  /// <summary>
  /// The scheduler service core with its configuration in a temp folder, talked to over its named
  /// pipe as MXreport does. The tests share the pipe name, so they run one after another.
  /// </summary>
  public class SchedulerServiceTests : IDisposable
  {
    /// <summary>
    /// The pause state survives restarts through the Paused value under this local-machine key, so
    /// tests that pause must put it back.
    /// </summary>
    const string PauseKey = @"Software\Cyronex\MXreport\Scheduler";
    /// <summary>
    /// A fresh folder for each test object, removed with its contents in Dispose.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "mxsched-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Read before any test changes it. Null means the value did not exist, and Dispose then
    /// deletes it.
    /// </summary>
    readonly object savedPause = Registry.LocalMachine.CreateSubKey(PauseKey).GetValue("Paused");
    /// <summary>
    /// Filled on the pipe's callback thread and read by WaitFor, so every access takes a lock.
    /// </summary>
    readonly List<ServiceMessage> received = new List<ServiceMessage>();
    SchedulerServiceCore core;
    PipeClient client;

    string ConfigFile => Path.Combine(dir, "Scheduler.xml");

    /// <summary>Writes a version-3 configuration (made by SchedulerConfig itself) holding the given tasks.</summary>
    void WriteConfig(params XElement[] tasks)
    {
      Directory.CreateDirectory(dir);
      // Deleting first makes SchedulerConfig write a new default file, so tasks from an earlier
      // call do not remain.
      File.Delete(ConfigFile);
      SchedulerConfig.CreateFromFile(ConfigFile, TimeZoneInfo.Local, null);
      var doc = XDocument.Load(ConfigFile);
      doc.Root.Element("tasks").Add(tasks);
      doc.Save(ConfigFile);
    }

    static XElement TaskXml(string name, string duration = "Daily", string dayOfMonth = "Day1", string time = "06:00:00") =>
      new XElement("task", new XAttribute("name", name), new XAttribute("active", true), new XAttribute("duration", duration),
        new XAttribute("dayOfMonth", dayOfMonth), new XAttribute("time", time), new XAttribute("output", "Pdf"));

    void StartService()
    {
      core = new SchedulerServiceCore(ConfigFile);
      client = new PipeClient(SchedulerConfig.PipeName);
      client.MessageReceived += m => { lock (received) received.Add(ServiceMessage.FromXmlString(m)); };
      client.Connect();
      Assert.True(client.Connected);
    }

    void StopService()
    {
      // The client is stopped before the core, and received messages are cleared so that replies
      // after a later start cannot match ones from this run.
      client.Stop();
      core.Stop();
      lock (received) received.Clear();
    }

    ServiceMessage WaitFor(Func<ServiceMessage, bool> match)
    {
      // Polls 100 times at 50 ms, about five seconds in all. Matched messages stay in the list.
      for (int i = 0; i < 100; i++, Thread.Sleep(50))
        lock (received)
        {
          var msg = received.FirstOrDefault(match);
          if (msg != null)
            return msg;
        }
      throw new TimeoutException("no such message from the service");
    }

    ServiceMessage Ask(ServiceCommand command)
    {
      // The new message gets its own Id, which the service's reply repeats.
      var msg = new ServiceMessage(command);
      client.SendMessage(msg.ToXmlString());
      return WaitFor(m => m.Id == msg.Id);
    }

    ServiceMessage WaitForLog(string text) =>
      WaitFor(m => m.Command == ServiceCommand.LogEntryAdded && ServiceLogEntry.FromXmlString(m.Text).Message == text);

    /// <summary>
    /// Stops the service only if this test started it, then restores the pause value and removes
    /// the folder.
    /// </summary>
    public void Dispose()
    {
      if (core != null)
        StopService();
      var key = Registry.LocalMachine.CreateSubKey(PauseKey);
      if (savedPause == null)
        key.DeleteValue("Paused", false);
      else
        key.SetValue("Paused", savedPause);
      Directory.Delete(dir, true);
    }

    [Fact]
    public void ServiceStartsWithItsConfigAndStops()
    {
      WriteConfig(TaskXml("Daily report"));
      StartService();

      var version = Ask(ServiceCommand.GetServiceVersion);
      Assert.Equal(typeof(SchedulerServiceCore).Assembly.GetName().Version.ToString(), version.Text);

      core.Stop();
      // Stopping the core is expected to close the pipe; the client gets up to about 2.5 seconds
      // to notice.
      for (int i = 0; i < 50 && client.Connected; i++)
        Thread.Sleep(50);
      Assert.False(client.Connected);
    }

    [Fact]
    public void PauseAndContinueAreKeptAcrossRestart()
    {
      WriteConfig(TaskXml("Daily report"));
      StartService();
      // The reply to Pause and IsPaused is 1 for paused and 0 for running.
      Assert.Equal("1", Ask(ServiceCommand.Pause).Text);

      StopService();
      StartService();
      Assert.Equal("1", Ask(ServiceCommand.IsPaused).Text);
      Assert.Equal("0", Ask(ServiceCommand.Continue).Text);

      StopService();
      StartService();
      Assert.Equal("0", Ask(ServiceCommand.IsPaused).Text);
    }

    [Fact]
    public void ClientGetsLogHistoryAndLiveEntries()
    {
      WriteConfig(TaskXml("Daily report"));
      StartService();

      var history = Ask(ServiceCommand.GetLogHistory);
      Assert.Equal(ServiceCommand.LogHistoryResp, history.Command);
      // The history reply is XML whose entry elements each parse to one log entry.
      var messages = XElement.Parse(history.Text).Elements(ServiceLogEntry.ElementName).Select(x => ServiceLogEntry.FromXElement(x).Message).ToList();
      Assert.Equal("Service started", messages.First());

      // RunTask for an unknown name has no reply to wait for; the outcome appears only as a log
      // entry.
      client.SendMessage(new ServiceMessage(ServiceCommand.RunTask, "No such task").ToXmlString());
      WaitForLog("Task: [No such task] not found");
    }

    [Fact]
    public void UpdateConfigReloadsTheFile()
    {
      WriteConfig(TaskXml("First"));
      StartService();

      WriteConfig(TaskXml("First"), TaskXml("Added later"));
      // UpdateConfig is sent before RunTask so that the service has reloaded the file and knows
      // the new task.
      client.SendMessage(new ServiceMessage(ServiceCommand.UpdateConfig).ToXmlString());
      client.SendMessage(new ServiceMessage(ServiceCommand.RunTask, "Added later").ToXmlString());

      // The task has no reports: it runs through the queue without starting MXreport.
      WaitForLog("Added later: No reports were generated");
      var finished = WaitFor(m => m.Command == ServiceCommand.LogEntryAdded && ServiceLogEntry.FromXmlString(m.Text).Message.StartsWith("Added later: finished"));
      Assert.Equal(ServiceLogSeverity.Finish, ServiceLogEntry.FromXmlString(finished.Text).Severity);
    }

    [Fact]
    public void MonthlyTaskMoreThanATimerSpanAheadIsScheduled()
    {
      // Yesterday's day of the month at midnight: the next run is about a month away, beyond the
      // 24.8 days a timer interval can hold.
      var yesterday = DateTime.Now.AddDays(-1);
      var task = new Task { TriggerPeriodicity = TriggerPeriodicity.Monthly, DayOfMonth = (DayOfMonth)yesterday.Day, Time = TimeSpan.Zero };
      var next = task.GetNextExecutionTime(DateTime.Now);
      Assert.True(next - DateTime.Now > TimeSpan.FromMilliseconds(int.MaxValue));
      // The config gets the same monthly day and midnight time as the Task checked above.
      WriteConfig(TaskXml("Monthly report", "Monthly", "Day" + yesterday.Day, "00:00:00"));

      StartService();

      // The service logs the next run from its own thread: ask until it is there.
      string expected = "Next task will be executed at " + next, history = "";
      // Polls the history up to 50 times at 100 ms until the line with the computed time appears.
      for (int i = 0; i < 50 && !history.Contains(expected); i++, System.Threading.Thread.Sleep(100))
        history = Ask(ServiceCommand.GetLogHistory).Text;
      Assert.Contains(expected, history);
    }
  }
}
