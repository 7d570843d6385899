/*
 * Forwards a stored percentage to the frontend's loading-screen progress bar when the task runs,
 * passing the value unchanged with no range check.
 */
using System;
namespace BackendLibrary.Backend.TasksFolder
{
    internal class SetProgressBarTask : Task
    {
        private readonly int _percent;

        public SetProgressBarTask(int percent, Action successContinuationAction = null, Action failContinuationAction = null) 
            : base("SetProgressBarTask to " + percent, false, successContinuationAction, failContinuationAction)
        {
            _percent = percent;
        }

        public override void ExecuteTask()
        {
            LpBackend.Instance.Frontend.SetLoadingScreenProgressBarValue(_percent);
        }
    }
}
