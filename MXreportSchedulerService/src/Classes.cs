/*
 * Holds the queue record, failure exception and status values a scheduler service uses; each
 * queued task carries its own SMTP settings, timestamps and outcome.
 */
using MXreport.Scheduler;
namespace MXreport.SchedulerService {
	class TaskExecutionException : System.ApplicationException {
		internal TaskExecutionException(string msg) : base(msg) { }
	}

	class TaskQueueEntry {
		internal Task Task{ get; set; }
		internal SmtpSettings SmtpSettings{ get; set; }
		public string TaskName {
			// Reads through to Task, so this throws if Task is null.
			get { return Task.Name; }
		}

		public TaskQueueEntry(Task task, System.DateTime queueTime) {
			Task         = task;
            QueueTime    = queueTime;
            // Until something overwrites these, an entry reports failure with "Not executed".
            Success      = false;
            ErrorMessage = "Not executed";
		}

		internal System.DateTime QueueTime{ get; set; }
		internal System.DateTime StartTime{ get; set; }
		internal System.DateTime EndTime{ get; set; }

		internal bool   Success{ get; set; }
		internal string ErrorMessage{ get; set; }
	}

	enum ServiceStatus {
		[System.ComponentModel.Description("Unkown")]Unkown,
		[System.ComponentModel.Description("Idle")]Idle,
		[System.ComponentModel.Description("Busy")]Busy,
	}

}
