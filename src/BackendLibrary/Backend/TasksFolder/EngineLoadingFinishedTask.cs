/*
 * Marks the end of engine loading: it tells the engine that loading completed, signals a partner
 * info change and stops both the first-launch and common launch timers.
 */
using System;
using BackendLibrary.Backend.BlackboxFolder;
using BackendLibrary.Backend.EngineFolder;

namespace BackendLibrary.Backend.TasksFolder
{
	public class EngineLoadingFinishedTask : Task
	{
		public EngineLoadingFinishedTask(Action successContinuationAction = null, Action failContinuationAction = null) : base("EngineLoadingFinishedTask", true, successContinuationAction, failContinuationAction)
		{
			
		}

		public override void ExecuteTask()
		{
			Engine.Instance.OnLoadingCompleted();
			LpBackend.Instance.OnPartnerInfoChanged();
			LpTimeTracker.FirstLaunchTracker.Stop();
			LpTimeTracker.CommonLaunchTracker.Stop();
		}
	}
}
