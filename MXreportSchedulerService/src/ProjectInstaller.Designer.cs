using System.Collections.Generic;
using System.Configuration.Install;
using System.ServiceProcess;

namespace MXreport.SchedulerService
{
    [System.ComponentModel.RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ServiceProcessInstaller schedulerServiceProcessInstaller;
        private ServiceInstaller schedulerServiceInstaller;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs after service installed
        /// </summary>
        private void schedulerServiceInstaller_Committed(object sender, InstallEventArgs e)
        {
            ServiceController service = GetService();
            if (service != null)
                service.Start();
        }

        /// <summary>
        /// Returns "MXreport Scheduler" service
        /// </summary>
        private ServiceController GetService()
        {
            return new ServiceController("MXreport Scheduler");
        }

        /// <summary>
        /// Runs before service uninstalled
        /// </summary>
        private void schedulerServiceInstaller_BeforeUninstall(object sender, InstallEventArgs e)
        {
            ServiceController service = GetService();
            if (service != null && service.Status == ServiceControllerStatus.Running)
                service.Stop();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the service process installer and the service installer
        /// </summary>
        private void InitializeComponent()
        {
            schedulerServiceProcessInstaller = new ServiceProcessInstaller();
            schedulerServiceInstaller = new ServiceInstaller();

            schedulerServiceProcessInstaller.Account = ServiceAccount.LocalSystem;
            schedulerServiceProcessInstaller.Password = null;
            schedulerServiceProcessInstaller.Username = null;

            schedulerServiceInstaller.DisplayName = "MXreport Scheduler";
            schedulerServiceInstaller.ServiceName = "MXreport Scheduler";
            schedulerServiceInstaller.StartType = ServiceStartMode.Automatic;
            schedulerServiceInstaller.BeforeUninstall += new InstallEventHandler(schedulerServiceInstaller_BeforeUninstall);
            schedulerServiceInstaller.Committed += new InstallEventHandler(schedulerServiceInstaller_Committed);

            Installers.AddRange(new Installer[] { schedulerServiceProcessInstaller, schedulerServiceInstaller });
        }
    }
}
