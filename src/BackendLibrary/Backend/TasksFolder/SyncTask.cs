/*
 * Runs the main sync against the shared Model in three steps. It snapshots the one-shot values and
 * builds the request under Model.Lock, posts without holding the lock, then applies the reply
 * under the lock again. Because the snapshot is compared afterwards, values the user sets while
 * the request is in flight survive for the next sync. Afterwards the model save is queued, image
 * loads are scheduled, and the frontend is refreshed only while the engine is running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BackendLibrary.Backend.BlackboxFolder;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.CacheFolder;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// The main sync: replaces sections, menu and feedback card, queues new server messages and
    /// clears the one-shot values (rating, shown messages, open-url trigger) this request reported.
    /// </summary>
    public class SyncTask : Task
    {
        public SyncTask(bool isNecessaryTask = false, Action successContinuationAction = null, Action failContinuationAction = null)
            : base("SyncTask", isNecessaryTask, successContinuationAction, failContinuationAction)
        {
        }

        public override void ExecuteTask()
        {
            LpTimeTracker.SyncTaskTracker.Start();
            Model model = Engine.Instance.Model;
            // Copies of what this request reported, taken under the same lock as the body so they
            // match it exactly.
            int sentRating;
            int sentTriggerCardId;
            List<long> sentShownIds;
            string post;
            lock (Model.Lock)
            {
                sentRating = model.PendingFeedbackRating;
                sentTriggerCardId = model.OpenUrlTriggerCardId;
                // A copy, since the live list may grow while the request is in flight.
                sentShownIds = new List<long>(model.ShownServerMessageIds);
                post = new SyncRequest().GenerateRequestAndCatchExceptions();
            }
            if (string.IsNullOrWhiteSpace(post))
            {
                throw new LpEmptyRequestException();
            }

            // The last argument is 3 for a necessary task and 1 otherwise.
            Response response = ServerRequester.SendPostRequest(post, "sync", ToString(), IsNecessaryTask ? 3 : 1).Result;
            // Any throw from here on leaves the one-shot values in place, so the next sync reports
            // them again.
            if (response == null)
            {
                throw new LpNoResponseException();
            }
            if (!(response is SyncResponse))
            {
                throw new LpUnexpectedResponseException(response);
            }

            SyncResponse sync = response as SyncResponse;
            List<ServerMessage> newMessages = new List<ServerMessage>();
            lock (Model.Lock)
            {
                model.Sections = sync.Sections;
                model.Menu = sync.Menu;
                model.FeedbackCard = sync.FeedbackCard;
                foreach (ServerMessage message in sync.ServerMessages)
                {
                    // A message is queued only if it has not been shown and is not already
                    // waiting, so a message repeated across syncs is queued once.
                    if (!model.ShownServerMessageIds.Contains(message.Id) && !model.ServerMessages.Exists(m => m.Id == message.Id))
                    {
                        model.ServerMessages.Add(message);
                        newMessages.Add(message);
                    }
                }
                // Clears the rating only if it is still the one sent: if 4 was sent and the user
                // chose 5 meanwhile, 5 stays pending.
                if (model.PendingFeedbackRating == sentRating)
                {
                    model.PendingFeedbackRating = 0;
                }
                if (model.OpenUrlTriggerCardId == sentTriggerCardId)
                {
                    model.OpenUrlTriggerCardId = 0;
                }
                // Drops only the ids that were sent; ids added during the request remain for the
                // next sync.
                model.ShownServerMessageIds.RemoveAll(sentShownIds.Contains);
                ScheduleImageLoads(model);
            }
            Engine.ScheduleSaveModelImmediately();
            LpTimeTracker.SyncTaskTracker.Stop();

            // Only messages added by this sync are shown, and only while the engine is running;
            // otherwise they stay queued in the model.
            if (Engine._state == EngineState.Running)
            {
                LpBackend.Instance.Frontend.UpdateContent(LpBackend.UpdateTypeMainScreen);
                newMessages.ForEach(LpBackend.Instance.Frontend.ShowMessage);
            }
        }

        /// <summary>
        /// Collects header and card preview images from each parent section, its direct child
        /// sections and the menu categories, then splits them. Each uncached image gets its own
        /// download task that keeps the bytes in memory, and all cached images are loaded by one
        /// task.
        /// </summary>
        private static void ScheduleImageLoads(Model model)
        {
            List<AbstractSection> sections = new List<AbstractSection>();
            foreach (ParentSection section in model.Sections)
            {
                sections.Add(section);
                sections.AddRange(section.ChildSections);
            }
            if (model.Menu != null)
            {
                sections.AddRange(model.Menu.Categories);
            }

            List<LPImage> images = new List<LPImage>();
            foreach (AbstractSection section in sections)
            {
                images.Add(section.HeaderImage);
                images.AddRange(section.Cards.ConvertAll(c => c.PreviewImage));
            }

            List<LPImage> cached = new List<LPImage>();
            foreach (LPImage image in images)
            {
                // Sections or cards without an image or URL are skipped.
                if (image == null || string.IsNullOrEmpty(image.Url))
                {
                    continue;
                }
                if (File.Exists(ImagesCache.PathOf(image)))
                {
                    cached.Add(image);
                }
                else
                {
                    Engine.ScheduleTaskImmediately(new DownloadImageFromInetTask(image, true));
                }
            }
            if (cached.Count > 0)
            {
                Engine.ScheduleTaskImmediately(new LoadImagesFromCacheTask(cached));
            }
        }
    }
}
