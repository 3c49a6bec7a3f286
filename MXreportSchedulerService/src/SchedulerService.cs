using System.ServiceProcess;

namespace MXreport.SchedulerService
{
    /// <summary>
    /// The "MXreport Scheduler" Windows service; its work is done by SchedulerServiceCore.
    /// </summary>
    class SchedulerService : ServiceBase
    {
        SchedulerServiceCore core;

        public SchedulerService()
        {
            // Must match the name in ProjectInstaller and the one MXreport looks up.
            ServiceName = "MXreport Scheduler";
            CanShutdown = true;
        }

        protected override void OnStart(string[] args)
        {
            core = new SchedulerServiceCore();
        }

        protected override void OnStop()
        {
            core?.Stop();
        }

        protected override void OnShutdown()
        {
            core?.Stop();
        }
    }
}
