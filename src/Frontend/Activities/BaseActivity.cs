/*
 * Base class for the app's screens: it reports resume, pause and close to analytics and tells
 * LpFrontend when it resumes or pauses. UpdateContent and SetTextFieldError are internal entry
 * points that forward to virtual hooks, which do nothing unless a screen overrides them.
 */
using Android.OS;
using Android.Support.V7.App;
using BackendLibrary;
using BackendLibrary.UserInterface;
using Frontend.Customviews;

namespace Frontend.Activities
{
    /// <summary>
    /// Every screen: LpFrontend knows the resumed one and passes it the backend's updates and errors.
    /// </summary>
    public class BaseActivity : AppCompatActivity
    {
        /// <summary>
        /// StartApplication clears this in OnCreate.
        /// </summary>
        protected bool _showPointsAction = true;

        protected NavigationButtonsView NavigationButtons { get; set; }

        protected override void OnResume()
        {
            base.OnResume();
            LpBackend.Instance.Analytics.APPLICATION_RESUMED();
            LpFrontend.OnActivityResumed(this);
        }

        protected override void OnPause()
        {
            LpBackend.Instance.Analytics.APPLICATION_PAUSED();
            LpFrontend.OnActivityPaused(this);
            base.OnPause();
        }

        /// <summary>
        /// A screen closed with none resumed after it closes the app.
        /// </summary>
        protected override void OnDestroy()
        {
            // IsFinishing is false when Android destroys the screen only to recreate it, for
            // example on rotation, so that case does not count as closing.
            if (IsFinishing && LpFrontend.ActiveActivity == null)
                LpBackend.Instance.Analytics.APPLICATION_CLOSED();
            base.OnDestroy();
        }

        protected virtual void OnContentUpdated(Bundle bundle = null)
        {
        }

        protected virtual void OnEditTextError(string error, TextFieldErrorType type)
        {
        }

        internal void UpdateContent(Bundle bundle)
        {
            OnContentUpdated(bundle);
        }

        internal void SetTextFieldError(string error, TextFieldErrorType type)
        {
            OnEditTextError(error, type);
        }
    }
}
