/*
 * Collects an SMS code for the phone in the MESSAGE_PHONE extra and sends both to the backend on
 * Continue. A request-again button asks the backend for a new SMS. A 60-second countdown runs as a
 * chain of Handler posts, one per second, with its text formatted by the backend. RestartTimer
 * clears any pending posts before starting over, and OnDestroy clears them so no tick outlives the
 * activity. Errors arrive through OnEditTextError and are shown only when they target the SMS code
 * field.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.UserInterface;
using BackendLibrary.Utils.i18n;
using Frontend.Customviews;

namespace Frontend.Activities.ExternalRegistration
{
    /// <summary>
    /// The SMS code for the phone in MESSAGE_PHONE, with the countdown since the last code was sent.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme.Greeting", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = Android.Views.SoftInput.AdjustPan | Android.Views.SoftInput.StateHidden)]
    public class ExternalRegistrationSmsActivity : BaseActivity
    {
        private const int TimerSeconds = 60;

        /// <summary>
        /// All ticks go through this one Handler, so RemoveCallbacksAndMessages(null) cancels the
        /// whole chain.
        /// </summary>
        private readonly Handler _timer = new Handler();
        private TextInputLayout _codeInputWrapper;
        private TextView _timerText;
        private int _secondsLeft;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.external_registration_sms);
            _showPointsAction = false;

            var phone = Intent.GetStringExtra("MESSAGE_PHONE");
            _codeInputWrapper = FindViewById<TextInputLayout>(Resource.Id.sms_code_wrapper);
            _timerText = FindViewById<TextView>(Resource.Id.sms_timer_text);
            FindViewById<Button>(Resource.Id.sms_request_again_button).Click += delegate
            {
                LpBackend.Instance.OnClickedRequestSmsOnExternalSmsConfirmationScreen(phone);
            };

            NavigationButtons = FindViewById<NavigationButtonsView>(Resource.Id.navigation_buttons_panel);
            NavigationButtons.SetOneLongAccentButton(I18N.CONTINUE, delegate
            {
                LpBackend.Instance.OnClickedNextButtonOnExternalSmsConfirmationScreen(phone, FindViewById<EditText>(Resource.Id.sms_code_edit_text).Text);
            });
            RestartTimer();
        }

        protected override void OnDestroy()
        {
            _timer.RemoveCallbacksAndMessages(null);
            base.OnDestroy();
        }

        public void RestartTimer()
        {
            // Without this, a restart during a countdown would leave the old chain posting too,
            // and the count would drop twice per second.
            _timer.RemoveCallbacksAndMessages(null);
            _secondsLeft = TimerSeconds;
            Tick();
        }

        private void Tick()
        {
            _timerText.Text = LpBackend.Instance.GetSmsAuthorizationTimerText(_secondsLeft);
            // Post-decrement: texts for 60 down to 0 are shown, 61 updates in all. After 0 is
            // shown, _secondsLeft becomes -1 and nothing more is posted.
            if (_secondsLeft-- > 0)
                _timer.PostDelayed(Tick, 1000);
        }

        protected override void OnEditTextError(string error, TextFieldErrorType type)
        {
            // Errors meant for other fields are ignored on this screen.
            if (type != TextFieldErrorType.ExternalRegistrationFormSmsCodeError)
                return;
            _codeInputWrapper.SetErrorEnabled(true);
            _codeInputWrapper.SetError(error);
        }
    }
}
