/*
 * Shared helpers for image tasks: fetch an image from its URL into the disk cache, read a cached
 * copy into memory, and queue a main screen refresh afterwards.
 */
using System;
using System.IO;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.CacheFolder;
using BackendLibrary.LogFolder;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Image loads; a failed download is only logged, the image then stays not loaded.
    /// </summary>
    public abstract class AbstractLoadImageTask : Task
    {
        /// <summary>
        /// 30 seconds, passed as the download timeout.
        /// </summary>
        private const int DownloadTimeoutMs = 30000;

        protected AbstractLoadImageTask(string taskName, bool isNecessaryTask, Action successContinuationAction, Action failContinuationAction)
            : base(taskName, isNecessaryTask, successContinuationAction, failContinuationAction)
        {
        }

        protected void DownloadImageFromInet(LPImage image, bool keepInRam)
        {
            byte[] bytes = ServerRequester.SendGetForOtherSite(image.Url, DownloadTimeoutMs).Result;
            if (bytes == null)
            {
                LpLogger.LOG_W("Can't download image " + image, null, ToString());
                return;
            }
            // The cache is written before the in-memory copy, so a later load from cache finds the
            // file even when keepInRam is false.
            ImagesCache.Save(image, bytes);
            if (keepInRam)
            {
                image.Image = bytes;
            }
        }

        protected void LoadImageFromCache(LPImage image)
        {
            string path = ImagesCache.PathOf(image);
            // A missing file leaves image.Image unchanged rather than clearing it.
            if (File.Exists(path))
            {
                image.Image = File.ReadAllBytes(path);
            }
        }

        /// <summary>
        /// Queues a RefreshMainScreenTask to run immediately; each call queues its own refresh.
        /// </summary>
        protected void ActionAfterImageLoaded(LPImage image)
        {
            Engine.ScheduleTaskImmediately(new RefreshMainScreenTask());
        }
    }
}
