/*
 * Holds app-wide backend state (the cached Model, saved settings, billing and payment data) and
 * drives startup through tasks queued on the single TaskDispatcher. Start loads settings and the
 * cached model, starts the dispatcher thread, then queues the first part of the loading chain.
 * ScheduleFirstLaunchNecessaryTasks queues the rest, ending with EngineLoadingFinishedTask.
 * OnLoadingCompleted then switches the engine to Running and shows the main screen.
 */
using BackendLibrary.Backend.BlackboxFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Geofencing;
using BackendLibrary.Backend.PaymentProcessing;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.CacheFolder;

namespace BackendLibrary.Backend.EngineFolder
{
    public class Engine
    {
        internal const string ModelFileName = "model.xml";

        /// <summary>
        /// Set to Loading by Start and to Running by OnLoadingCompleted. It is internal so
        /// FailEventsHandler can read it and decide whether a failure cancels the loading chain.
        /// </summary>
        internal static EngineState _state = EngineState.None;

        public static Engine Instance { get; } = new Engine();

        public static NetworkState NetworkState { get; set; } = NetworkState.Unknown;

        public static GeofencingModule GeofencingModule { get; set; }

        public Model Model { get; private set; }

        public PersistenceFields PersistenceFields { get; private set; }

        public ModelFolder.Billing.Billing Billing { get; set; }

        public PaymentProcessingModel PaymentProcessingModel { get; set; }

        public bool IsOldMulticityFeature => LpBackend.Instance.IsFeatureActive("old-multicity");

        /// <summary>
        /// Loads the saved state (a new Model on first launch) and schedules the loading chain.
        /// </summary>
        public void Start()
        {
            _state = EngineState.Loading;
            PersistenceFields = PersistenceFields.Load();
            // A null result means no cached model yet. That case counts as a first launch: a new
            // Model is created and the first-launch timer runs instead of the common one.
            Model = CacheFile.Load<Model>(ModelFileName);
            if (Model == null)
            {
                Model = new Model();
                LpTimeTracker.FirstLaunchTracker.Start();
            }
            else
            {
                LpTimeTracker.CommonLaunchTracker.Start();
            }
            // Queued tasks only run once the dispatcher thread is up. Calling Start again while it
            // is running does nothing.
            TaskDispatcher.Instance().Start();
            ScheduleStartNecessaryTasks();
        }

        public static void ScheduleTaskImmediately(Task task)
        {
            TaskDispatcher.Instance().Schedule(task);
        }

        /// <summary>
        /// Progress values 0, 10 and 20 are interleaved with the tasks, so the bar advances as each
        /// task finishes in queue order. FailEventsHandler's retry button also re-queues this
        /// chain.
        /// </summary>
        public static void ScheduleStartNecessaryTasks()
        {
            ScheduleTaskImmediately(new SetProgressBarTask(0));
            ScheduleTaskImmediately(new SmartPingTask(true));
            ScheduleTaskImmediately(new SetProgressBarTask(10));
            ScheduleTaskImmediately(new GetPartnerInfoTask(true));
            ScheduleTaskImmediately(new SetProgressBarTask(20));
            ScheduleTaskImmediately(new DownloadAvailableLanguagesTask());
        }

        public static void ScheduleAfterSmsVerificationNecessaryTasks()
        {
            ScheduleStartNecessaryTasks();
        }

        public static void ScheduleFirstLaunchNecessaryTasks()
        {
            // Cached texts are reused only when TextsVersion is nonzero and TextsCache returns
            // texts for it; otherwise GetI18NTask fetches them. For example, version 0 always
            // fetches.
            long textsVersion = Instance.Model.TextsVersion;
            ScheduleTaskImmediately(new SetProgressBarTask(40));
            if (textsVersion != 0 && TextsCache.LoadTexts(textsVersion) != null)
            {
                ScheduleTaskImmediately(new LoadI18NTask());
            }
            else
            {
                ScheduleTaskImmediately(new GetI18NTask(true));
            }
            ScheduleTaskImmediately(new SetProgressBarTask(60));
            ScheduleTaskImmediately(new SyncTask(true));
            ScheduleTaskImmediately(new SetProgressBarTask(80));
            ScheduleTaskImmediately(new SyncGeofencesTask());
            ScheduleTaskImmediately(new SyncGiftCertificatesTask());
            ScheduleTaskImmediately(new SendUserDataTask());
            ScheduleTaskImmediately(new SetProgressBarTask(100));
            ScheduleTaskImmediately(new EngineLoadingFinishedTask());
        }

        public static void ScheduleSaveModelImmediately()
        {
            ScheduleTaskImmediately(new SaveModelToCacheTask());
        }

        public static void ScheduleUberSync()
        {
            ScheduleTaskImmediately(new SyncTask());
        }

        public static void ScheduleSendLogs()
        {
            ScheduleTaskImmediately(new SendLogsTask());
        }

        /// <summary>
        /// Setting Running first means later failures only show OK messages instead of cancelling
        /// the queue.
        /// </summary>
        public void OnLoadingCompleted()
        {
            _state = EngineState.Running;
            LpBackend.Instance.Frontend.ShowMainScreen();
            ScheduleSendLogs();
            ScheduleTaskImmediately(new SendLowLevelLogsTask());
            // Messages are shown while holding Model.Lock, so code taking the same lock cannot
            // change the list mid-iteration.
            lock (Model.Lock)
            {
                Model.ServerMessages.ForEach(LpBackend.Instance.Frontend.ShowMessage);
            }
        }
    }
}
