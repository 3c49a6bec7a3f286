using System.ServiceProcess;

namespace MXreport.SchedulerService
{
    static class Program
    {
        /// <summary>
        /// Hands the service to the service control manager (mono-service under Mono).
        /// </summary>
        static void Main()
        {
            ServiceBase.Run(new SchedulerService());
        }
    }
}
