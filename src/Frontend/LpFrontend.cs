/*
 * Carries the backend's UI requests to Android. Each request is posted to the UI handler, then
 * Dispatch runs it against the resumed BaseActivity. If no activity is resumed, or a started
 * activity has not resumed yet (_launching), Dispatch queues the request in Pending instead.
 * OnActivityResumed records the new activity, clears _launching and replays the queue. Launch sets
 * _launching, so any request made after a screen change waits for the new screen. A few calls post
 * directly or run inline and are never queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.Frontend.Abstract;
using BackendLibrary.UserInterface;
using BackendLibrary.Utils.i18n;
using Frontend.Activities;
using Frontend.Activities.Billing;
using Frontend.Activities.Delivery;
using Frontend.Activities.ExternalRegistration;
using Frontend.Fragments;

namespace Frontend
{
    /// <summary>
    /// The backend's calls run on the UI thread against the resumed activity; while none is resumed,
    /// or while a started activity is still on its way, they wait for the next one.
    /// </summary>
    public class LpFrontend : IFrontend
    {
        /// <summary>
        /// Handler() binds to the looper of the thread that first initializes this class. Posts
        /// land on the UI thread only if that first touch happens there.
        /// </summary>
        private static readonly Handler UiHandler = new Handler();
        /// <summary>
        /// Requests waiting for an activity, kept in arrival order.
        /// </summary>
        private static readonly List<Action<BaseActivity>> Pending = new List<Action<BaseActivity>>();
        private static readonly LpGoogleAnalyticsTracker Tracker = new LpGoogleAnalyticsTracker();
        /// <summary>
        /// True from StartActivity until the next activity resumes. ShowMainScreen also sets it
        /// while the slideshow holds the main screen back.
        /// </summary>
        private static bool _launching;
        private static ProgressDialog _loadingIndicator;
        private static AlertDialog _popup;

        /// <summary>
        /// Kept so that a StartApplication created later starts its bar from the latest value.
        /// </summary>
        internal static int LoadingProgress { get; private set; }

        /// <summary>
        /// Not cleared on pause, so it keeps the last resumed activity.
        /// </summary>
        public static Context Context { get; private set; }

        /// <summary>
        /// Null while no activity is shown.
        /// </summary>
        public static Activity ActiveActivity { get; private set; }

        internal static void OnActivityResumed(BaseActivity activity)
        {
            Context = ActiveActivity = activity;
            _launching = false;
            // The queue is copied before it is cleared because replayed requests can queue again.
            // Example: with [start X, popup] pending, the start sets _launching, so the popup goes
            // back to Pending and shows once X resumes.
            var pending = Pending.ToList();
            Pending.Clear();
            pending.ForEach(Dispatch);
        }

        internal static void OnActivityPaused(BaseActivity activity)
        {
            // Only the activity still recorded clears it, so a late pause cannot wipe a newer
            // activity.
            if (ActiveActivity == activity)
                ActiveActivity = null;
        }

        private static void Dispatch(Action<BaseActivity> action)
        {
            var activity = ActiveActivity as BaseActivity;
            if (activity == null || _launching)
                Pending.Add(action);
            else
                action(activity);
        }

        private static void Run(Action<BaseActivity> action)
        {
            UiHandler.Post(() => Dispatch(action));
        }

        private static void Start(Type type, Action<Intent> putExtras = null)
        {
            Run(activity => Launch(activity, type, putExtras));
        }

        private static void Launch(Activity activity, Type type, Action<Intent> putExtras)
        {
            var intent = new Intent(activity, type);
            putExtras?.Invoke(intent);
            // Must be set before StartActivity so that requests posted next are held for the new
            // screen.
            _launching = true;
            activity.StartActivity(intent);
        }

        public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            int inSampleSize = 1;
            if (options.OutHeight > reqHeight || options.OutWidth > reqWidth)
            {
                // Halves until either side would drop to the requested size or below. Example: a
                // 2000x1600 image at 500x400 gives 2, because 2000/2/2 = 500 is not above 500.
                while (options.OutHeight / 2 / inSampleSize > reqHeight && options.OutWidth / 2 / inSampleSize > reqWidth)
                    inSampleSize *= 2;
            }
            return inSampleSize;
        }

        public void ShowLoadingIndicator(string text)
        {
            Run(activity =>
            {
                // Dismisses any earlier indicator first, so only one is ever shown and tracked.
                _loadingIndicator?.Dismiss();
                _loadingIndicator = ProgressDialog.Show(activity, null, text);
                _loadingIndicator.SetCancelable(false);
            });
        }

        public void HideLoadingIndicator()
        {
            Run(activity => _loadingIndicator?.Dismiss());
        }

        public void ShowSmsAuthorizationScreen(string phone)
        {
            Start(typeof(ExternalRegistrationSmsActivity), intent => intent.PutExtra("MESSAGE_PHONE", phone));
        }

        public void ShowExternalRegistrationFormScreen(string phone)
        {
            Start(typeof(ExternalRegistrationRegisterActivity), intent => intent.PutExtra("MESSAGE_PHONE", phone));
        }

        public void ShowExternalRegistrationStartScreen()
        {
            Start(typeof(ExternalRegistrationGreetingActivity));
        }

        public void RestartSmsAuthorizationTimer()
        {
            Run(activity => (activity as ExternalRegistrationSmsActivity)?.RestartTimer());
        }

        public void SetTextFieldError(string error, TextFieldErrorType type)
        {
            Run(activity => activity.SetTextFieldError(error, type));
        }

        public void OpenUrl(string url, bool openInFullBrowser)
        {
            Run(activity => activity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url))));
        }

        public void ExitApplication()
        {
            // Posted directly, not queued, and uses Context, so it also works while no activity is
            // resumed.
            UiHandler.Post(() => (Context as Activity)?.FinishAffinity());
        }

        public void UpdateGeofenceZones()
        {
            LpApplication.UpdateGeofenceZonesAndInitGeofencing();
        }

        public ILpGoogleAnalyticsTracker GetLpGoogleAnalyticsTracker()
        {
            return Tracker;
        }

        public void ShowBillingsListScreen()
        {
            Start(typeof(BillingsListActivity));
        }

        public void ShowBillScreen(Bill bill)
        {
            Start(typeof(BillActivity), intent => intent.PutExtra("BILL_ID", bill.Id));
        }

        public void SetLoadingScreenProgressBarValue(int percent)
        {
            // Not queued. Only a StartApplication that is resumed at that moment shows the value;
            // later ones read LoadingProgress.
            UiHandler.Post(() =>
            {
                LoadingProgress = percent;
                (ActiveActivity as StartApplication)?.SetProgressBarValue(percent);
            });
        }

        public void ShowDigitalLoyaltyCardCode(string code)
        {
            Run(activity => (activity as CardActivity)?.ShowDigitalCode(code));
        }

        public void ShowLoyaltyCardQrCode()
        {
            Run(activity => (activity as CardActivity)?.ShowQrCode());
        }

        public void RemoveAllHintsFromLoyaltyValidationScreen()
        {
            Run(activity => _popup?.Dismiss());
        }

        /// <summary>
        /// OK on the digital-code hint reports it closed; the popup that shows next does not, or it would loop.
        /// </summary>
        public void ShowPopup(string text)
        {
            EventHandler<DialogClickEventArgs> onOk = null;
            // The hint state is read when ShowPopup is called, not when the dialog is shown.
            if (HintsCenter.IsShowingHintNow)
                onOk = (sender, args) => LpBackend.Instance.OnDigitalQrCodeHintClosed();
            Run(activity => _popup = new AlertDialog.Builder(activity).SetMessage(text).SetPositiveButton(I18N.OK, onOk).Show());
        }

        /// <summary>
        /// While the first-launch slideshow is open the main screen, and all that follows, waits for
        /// it to close.
        /// </summary>
        public void ShowMainScreen()
        {
            Run(activity =>
            {
                var start = activity as StartApplication;
                // While the slideshow is open, setting _launching makes every later request wait.
                // CloseSlideshow then launches the main screen, and that activity's resume drains
                // the queue.
                if (start != null && start.DeferMainScreen())
                    _launching = true;
                else
                    LaunchMainScreen(activity);
            });
        }

        /// <summary>
        /// In a new task, so nothing is left under the main screen.
        /// </summary>
        internal static void LaunchMainScreen(Activity activity)
        {
            // NewTask with ClearTask empties the task first.
            Launch(activity, typeof(MainScreenActivity), intent => intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask));
        }

        /// <summary>
        /// Points messages go to SuperPointsDialogFragment. Only a message with a cancel text can be
        /// cancelled (Back), which counts as its cancel button; items replace the OK button.
        /// </summary>
        public void ShowMessage(ApplicationMessage message)
        {
            Run(activity =>
            {
                var serverMessage = message as ServerMessage;
                // Server messages with points go to their own fragment, and no dialog or showing
                // callbacks follow here.
                if (serverMessage != null && serverMessage.Points > 0)
                {
                    SuperPointsDialogFragment.NewInstance(message.Id).ShowMessage();
                    return;
                }
                // Back works only when CancelText is not null. An empty CancelText is cancellable
                // but gets no cancel button.
                var builder = new AlertDialog.Builder(activity).SetCancelable(message.CancelText != null);
                if (message.Items == null)
                    builder.SetMessage(message.Text);
                else
                    builder.SetTitle(message.Text).SetItems(message.Items.Select(item => item.Value).ToArray(),
                        (sender, args) => message.ItemSelected(message.Items[args.Which].Key));
                // Item lists get no OK button, because choosing an item is the answer.
                if (message.Items == null && !string.IsNullOrEmpty(message.OkText))
                    builder.SetPositiveButton(message.OkText, (sender, args) => message.OkButtonClicked());
                if (!string.IsNullOrEmpty(message.CancelText))
                    builder.SetNegativeButton(message.CancelText, (sender, args) => message.CancelButtonClicked());
                var dialog = builder.Show();
                // Back raises Cancel, which counts as the cancel button. Every way of closing ends
                // in Dismiss, which reports the message finished.
                dialog.CancelEvent += (sender, args) => message.CancelButtonClicked();
                dialog.DismissEvent += (sender, args) => LpBackend.Instance.OnMessageEndShowing(message.Id);
                LpBackend.Instance.OnMessageStartShowing(message.Id);
            });
        }

        public void UpdateContent(int updateType)
        {
            Run(activity =>
            {
                var bundle = new Bundle();
                bundle.PutInt("UPDATE_TYPE", updateType);
                // "UPDATE_TYPE" is the key MainScreenActivity.OnContentUpdated reads.
                activity.UpdateContent(bundle);
            });
        }

        public void ShowCardScreen(int cardId)
        {
            Start(typeof(CardActivity), intent => intent.PutExtra("CARD_ID", cardId));
        }

        public void ShowDeliveryMenuScreen()
        {
            Start(typeof(DeliveryMenuActivity));
        }

        public void ShowDeliveryCategoryScreen(int categoryId)
        {
            Start(typeof(CategoryActivity), intent => intent.PutExtra("DELIVERY_CATEGORY_ID", categoryId));
        }

        public void ShowBankCardListScreen()
        {
            Start(typeof(BankCardListActivity));
        }

        public void ShowBankCardInputScreen(decimal amount)
        {
            // The amount is sent as a double because Intent extras take no decimal.
            Start(typeof(BankCardInputInformationActivity), intent => intent.PutExtra("NEED_TO_SHOW_SUM_INPUT", true).PutExtra("SUM_INPUT_AMOUNT", (double)amount));
        }

        public void ShowCardsPaymentScreen(decimal amount)
        {
            Start(typeof(CardsPaymentActivity), intent => intent.PutExtra("SUM_INPUT_AMOUNT", (double)amount));
        }
    }
}
