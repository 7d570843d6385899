/*
 * Writes the engine's Model to its cache file under Model.Lock, so code that changes the model
 * under the same lock cannot alter it mid-save; the time tracker brackets the save.
 */
using BackendLibrary.Backend.BlackboxFolder;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.CacheFolder;

namespace BackendLibrary.Backend.TasksFolder
{
    public class SaveModelToCacheTask : Task
    {
        public SaveModelToCacheTask() : base("SaveModelToCacheTask")
        {
        }

        public override void ExecuteTask()
        {
            LpTimeTracker.SaveModelTaskTracker.Start();
            lock (Model.Lock)
            {
                CacheFile.Save(Engine.ModelFileName, Engine.Instance.Model);
            }
            LpTimeTracker.SaveModelTaskTracker.Stop();
        }
    }
}
