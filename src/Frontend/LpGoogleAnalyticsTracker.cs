/*
 * Sends Google Analytics events, screen views and custom dimensions, either to the app's own
 * tracker or to a partner tracker chosen by id. Every public call goes through Use. Use creates a
 * Tracker for an id on first request and caches it in a static dictionary, so all instances and
 * the static SendGeoEvent share the same trackers.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Gms.Analytics;
using BackendLibrary.Frontend.Abstract;

namespace Frontend
{
    /// <summary>
    /// Google Analytics: the app's tracker, and the partner trackers by their ids.
    /// </summary>
    public class LpGoogleAnalyticsTracker : ILpGoogleAnalyticsTracker
    {
        private const string TrackerId = "YOUR_GA_TRACKING_ID";
        /// <summary>
        /// Maps a tracker id to its tracker and is filled on first use. Every access is made under
        /// its own lock.
        /// </summary>
        private static readonly Dictionary<string, Tracker> Trackers = new Dictionary<string, Tracker>();

        public static void SendGeoEvent(string category, string action, string label)
        {
            Send(TrackerId, category, action, label, 0);
        }

        public void SendEvent(string category, string action, string label, long value)
        {
            Send(TrackerId, category, action, label, value);
        }

        public void SendEventForPartnerId(string category, string action, string trackerId, string label, long value)
        {
            Send(trackerId, category, action, label, value);
        }

        public void SetValue(int index, string value)
        {
            // "&cd" plus the index names a custom dimension, for example index 3 gives "&cd3". The
            // value stays set on the tracker and goes out with its later hits.
            Use(TrackerId, tracker => tracker.Set("&cd" + index, value));
        }

        public void SetValueForPartnerId(int index, string value, string trackerId)
        {
            Use(trackerId, tracker => tracker.Set("&cd" + index, value));
        }

        public void TrackPage(string screen)
        {
            TrackPageForPartnerId(screen, TrackerId);
        }

        public void TrackPageForPartnerId(string screen, string trackerId)
        {
            Use(trackerId, tracker =>
            {
                tracker.SetScreenName(screen);
                tracker.Send(new HitBuilders.ScreenViewBuilder().Build());
            });
        }

        private static void Send(string trackerId, string category, string action, string label, long value)
        {
            Use(trackerId, tracker => tracker.Send(new HitBuilders.EventBuilder().SetCategory(category).SetAction(action).SetLabel(label).SetValue(value).Build()));
        }

        // Calls come from the UI thread and the task thread.
        private static void Use(string trackerId, Action<Tracker> use)
        {
            // The lock covers both creation and the call, so no two threads create the same id
            // twice or use the trackers at once.
            lock (Trackers)
            {
                Tracker tracker;
                if (!Trackers.TryGetValue(trackerId, out tracker))
                    Trackers[trackerId] = tracker = GoogleAnalytics.GetInstance(Application.Context).NewTracker(trackerId);
                use(tracker);
            }
        }
    }
}
