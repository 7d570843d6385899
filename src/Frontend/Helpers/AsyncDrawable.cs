using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Frontend.Helpers
{
    /// <summary>
    /// The placeholder an ImageView shows while its BitmapWorkerTask runs; the task is held weakly.
    /// </summary>
    public class AsyncDrawable : BitmapDrawable
    {
        private readonly WeakReference<BitmapWorkerTask> _bitmapWorkerTask;

        public AsyncDrawable(Resources resources, Bitmap bitmap, BitmapWorkerTask bitmapWorkerTask) : base(resources, bitmap)
        {
            _bitmapWorkerTask = new WeakReference<BitmapWorkerTask>(bitmapWorkerTask);
        }

        public BitmapWorkerTask BitmapWorkerTask
        {
            get
            {
                BitmapWorkerTask task;
                _bitmapWorkerTask.TryGetTarget(out task);
                return task;
            }
        }
    }
}
