using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Frontend.Fragments;

namespace Frontend.Activities
{
    /// <summary>
    /// The launcher: loading progress, and on the first launch the slideshow (a tap on the page turns
    /// it; the bottom button, enabled on the last page, closes it).
    /// </summary>
    [Activity(MainLauncher = true, NoHistory = true, Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class StartApplication : BaseActivity
    {
        private const string SlideshowShownKey = "slideshow_shown";

        private ProgressBar _progressBar;
        private View _slideshow;
        private ViewGroup _slideshowPage;
        private SlideshowFragmentAdapter _slideshowAdapter;
        private int _slideshowPosition;
        private bool _mainScreenPending;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            BackendLibrary.LpBackend.Instance.Analytics.APPLICATION_OPENED();
            SetContentView(Resource.Layout.start_application);
            _showPointsAction = false;
            _progressBar = FindViewById<ProgressBar>(Resource.Id.loading_progress);
            SetProgressBarValue(LpFrontend.LoadingProgress);
            // GCM answers with the device's token (PushHandlerService.OnRegistered).
            PushSharp.Client.PushClient.Register(this, Helpers.PushHandlerBroadcastReceiver.SENDER_IDS);
            // Opened again while its process and engine still run: loading is already over.
            if (BackendLibrary.LpBackend.IsEngineRunning())
                LpFrontend.LaunchMainScreen(this);

            var preferences = GetSharedPreferences(PackageName, FileCreationMode.Private);
            if (preferences.GetString(SlideshowShownKey, null) != null)
                return;
            preferences.Edit().PutString(SlideshowShownKey, "true").Commit();
            var button = FindViewById<Button>(Resource.Id.slideshow_button);
            button.Click += delegate { CloseSlideshow(); };
            _slideshowAdapter = new SlideshowFragmentAdapter(SupportFragmentManager, button);
            _slideshowPage = FindViewById<ViewGroup>(Resource.Id.slideshow_page);
            _slideshowPage.Click += delegate
            {
                if (_slideshowPosition < _slideshowAdapter.Count - 1)
                    ShowSlide(_slideshowPosition + 1);
            };
            _slideshow = FindViewById<View>(Resource.Id.slideshow);
            _slideshow.Visibility = ViewStates.Visible;
            ShowSlide(0);
        }

        public void SetProgressBarValue(int percent)
        {
            _progressBar.Progress = percent;
        }

        /// <summary>
        /// True while the slideshow is open; it then shows the main screen when closed.
        /// </summary>
        public bool DeferMainScreen()
        {
            _mainScreenPending = _slideshow != null && _slideshow.Visibility == ViewStates.Visible;
            return _mainScreenPending;
        }

        private void ShowSlide(int position)
        {
            _slideshowPosition = position;
            _slideshowPage.RemoveAllViews();
            _slideshowPage.AddView(_slideshowAdapter.GetItem(position).OnCreateView(LayoutInflater.From(this), _slideshowPage, null));
        }

        private void CloseSlideshow()
        {
            _slideshow.Visibility = ViewStates.Gone;
            if (_mainScreenPending)
                LpFrontend.LaunchMainScreen(this);
        }
    }
}
