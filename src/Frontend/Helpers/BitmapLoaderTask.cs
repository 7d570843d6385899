using System.Threading;
using System.Threading.Tasks;

namespace Frontend.Helpers
{
    /// <summary>
    /// A running image load for an object; Cancel makes awaiting it throw OperationCanceledException.
    /// </summary>
    public class BitmapLoaderTask
    {
        private readonly CancellationTokenSource _cancellationTokenSource;

        public BitmapLoaderTask(int objectId, Task<bool> asyncTask, CancellationTokenSource cancellationTokenSource)
        {
            ObjectId = objectId;
            AsyncTask = asyncTask;
            _cancellationTokenSource = cancellationTokenSource;
        }

        public int ObjectId { get; private set; }

        public Task<bool> AsyncTask { get; private set; }

        public void Cancel()
        {
            _cancellationTokenSource.Cancel();
        }
    }
}
