/*
 * Asks the frontend to update the main screen content; image tasks queue it after a load.
 */
namespace BackendLibrary.Backend.TasksFolder
{
    public class RefreshMainScreenTask : Task
    {
        public RefreshMainScreenTask() : base("RefreshMainScreenTask")
        {
        }

        public override void ExecuteTask()
        {
            LpBackend.Instance.Frontend.UpdateContent(LpBackend.UpdateTypeMainScreen);
        }
    }
}
