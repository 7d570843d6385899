/*
 * A task that blocks whichever thread runs it for a fixed number of milliseconds, so a pause can
 * be queued between other tasks.
 */
using System;
using System.Threading;
using BackendLibrary.Backend.TasksFolder;

namespace BackendLibrary.Backend.EngineFolder.Tasks
{
    public class SleepTask : Task
    {
        private readonly int _sleepTime;

        public SleepTask(int sleepTime, Action successContinuationAction = null, Action failContinuationAction = null) 
            : base("SleepTask in " + sleepTime, false, successContinuationAction, failContinuationAction)
        {
            _sleepTime = sleepTime;
        }

        public override void ExecuteTask()
        {
            // Thread.Sleep takes milliseconds; -1 waits forever and any other negative value
            // throws.
            Thread.Sleep(_sleepTime);
        }
    }
}
