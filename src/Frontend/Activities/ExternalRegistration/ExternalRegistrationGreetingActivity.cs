/*
 * Presents the first external-registration step: texts from the backend's registration settings, a
 * phone field, an optional checkbox, and a EULA with clickable links. Continue sends the phone
 * text and checkbox state to the backend. The backend reports a bad phone number back through
 * OnEditTextError, which shows the error on the phone field's wrapper.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.UserInterface;
using BackendLibrary.Utils.i18n;
using Frontend.Customviews;

namespace Frontend.Activities.ExternalRegistration
{
    /// <summary>
    /// Frontend-реализация приветственного экрана активности внешней регистрации с функциональностью для клиента
    /// </summary>
    [Activity (Theme = "@style/SyveTorTheme.Greeting", LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = Android.Views.SoftInput.AdjustPan|Android.Views.SoftInput.StateHidden)]
    public class ExternalRegistrationGreetingActivity : BaseActivity
    {
        /// <summary>
        /// Kept as a field because OnEditTextError, called after OnCreate, puts phone errors on it.
        /// </summary>
        private TextInputLayout _phoneInputWrapper;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.external_registration_entry);

			_showPointsAction = false;

            var settings = LpBackend.Instance.ExternalRegistrationSettings;

            FindViewById<TextView>(Resource.Id.external_registration_welcome_text).Text = settings.Header;
            FindViewById<TextView>(Resource.Id.external_registration_asking_for_phone_text).Text = settings.EnterPhoneText;

            _phoneInputWrapper = FindViewById<TextInputLayout>(Resource.Id.external_registration_phone_edittext_wrapper);
            _phoneInputWrapper.SetHint(settings.YourPhoneText);

            var phoneInput = FindViewById<StyledEditText>(Resource.Id.external_registration_enter_phone_edit_text);
            phoneInput.SetLpPhoneStyle();

            FindViewById<TextView>(Resource.Id.external_registration_entry_checkbox_text).Text = settings.CheckboxText;

            var eula = FindViewById<TextView>(Resource.Id.external_registration_eula_link);
            // The text is cleared first so Append leaves only the EULA HTML.
            eula.Text = "";
            // The <html> and </html> tags are removed before Html.FromHtml parses the rest.
            eula.Append(Html.FromHtml(LpBackend.Instance.EulaText.Replace("<html>", "").Replace("</html>", "")));
            eula.SetLinkTextColor(Resources.GetColor(Resource.Color.white));
            // LinkMovementMethod makes links in the EULA text respond to taps.
            eula.MovementMethod = LinkMovementMethod.Instance;

            var checkboxContainer = FindViewById<Android.Views.ViewGroup>(Resource.Id.external_registration_entry_checkbox_container);
            // An empty or whitespace checkbox text hides the whole checkbox row.
            checkboxContainer.Visibility = string.IsNullOrWhiteSpace(settings.CheckboxText) ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;

            NavigationButtons = FindViewById<NavigationButtonsView>(Resource.Id.navigation_buttons_panel);
            NavigationButtons.InfoButtonContainer.Visibility = Android.Views.ViewStates.Visible;
            NavigationButtons.InfoButton.Click += delegate { LpBackend.Instance.OnClickedInfoButtonOnExternalRegistrationStartScreen(); };

            NavigationButtons.SetOneLongAccentButton(I18N.CONTINUE, delegate
            {
                // The checkbox is looked up at tap time, so its current state is sent along with
                // the phone text.
                LpBackend.Instance.OnClickedNextButtonOnExternalRegistrationStartScreen(phoneInput.Text, FindViewById<CheckBox>(Resource.Id.external_registration_entry_checkbox).Checked);
            });
        }

        protected override void OnEditTextError(string error, TextFieldErrorType type)
        {
            switch (type)
            {
                // Only the phone error type is handled here; other error types are ignored.
                case TextFieldErrorType.ExternalRegistrationStartScreenPhoneError:
                    _phoneInputWrapper.SetErrorEnabled(true);
                    _phoneInputWrapper.SetError(error);
                    break;
            }
        }
    }
}
