/*
 * Event data wrapping one ServiceMessage; only the constructor sets it, through the private
 * setter.
 */
using System;

namespace MXreport.Scheduler
{
   internal class SchedulerServiceEventArgs : EventArgs
   {
      internal ServiceMessage Message { get; private set; }

      internal SchedulerServiceEventArgs(ServiceMessage message)
      {
         Message = message;
      }
   }
}
