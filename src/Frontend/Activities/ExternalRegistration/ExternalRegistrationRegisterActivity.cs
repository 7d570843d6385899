/*
 * Presents the external-registration form: phone, name and surname fields, each wrapped in a
 * TextInputLayout whose hint comes from the backend's registration settings. The phone field
 * starts with the number passed in the intent. Continue sends all three values to the backend, and
 * OnEditTextError shows each reported error on the matching wrapper. Up closes the screen.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.UserInterface;
using BackendLibrary.Utils.i18n;
using Frontend.Customviews;
using Frontend.Extensions;
using Frontend.Helpers;

namespace Frontend.Activities.ExternalRegistration
{
    [Activity (Theme = "@style/SyveTorTheme.Greeting", LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = Android.Views.SoftInput.AdjustPan|Android.Views.SoftInput.StateHidden)]
    public class ExternalRegistrationRegisterActivity : BaseActivity
    {
        /// <summary>
        /// The three wrappers are kept as fields so OnEditTextError can put errors on them after
        /// OnCreate.
        /// </summary>
        private TextInputLayout _phoneInputWrapper;
        private TextInputLayout _nameInputWrapper;
        private TextInputLayout _surnameInputWrapper;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.external_registration_register_screen);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _showPointsAction = false;

            var settings = LpBackend.Instance.ExternalRegistrationSettings;

            FindViewById<TextView>(Resource.Id.external_registration_welcome_text).Text = settings.Header;
            FindViewById<TextView>(Resource.Id.external_registration_asking_for_personal_data_text).Text = settings.EnterRegistrationDataText;

            _phoneInputWrapper = FindViewById<TextInputLayout>(Resource.Id.external_registration_phone_edittext_wrapper);
            _phoneInputWrapper.SetHint(settings.YourPhoneText);

            _nameInputWrapper = FindViewById<TextInputLayout>(Resource.Id.external_registration_name_edittext_wrapper);
            _nameInputWrapper.SetHint(settings.YourNameText);

            _surnameInputWrapper = FindViewById<TextInputLayout>(Resource.Id.external_registration_surname_edittext_wrapper);
            _surnameInputWrapper.SetHint(settings.YourSurnameText);

            var phoneInput = FindViewById<StyledEditText>(Resource.Id.external_registration_enter_phone_edit_text);
            // Fills in the phone from the MESSAGE_PHONE extra; when the extra is absent, the field
            // gets null.
            phoneInput.Text = Intent.GetStringExtra("MESSAGE_PHONE");
            phoneInput.SetLpPhoneStyle();

            NavigationButtons = FindViewById<NavigationButtonsView>(Resource.Id.navigation_buttons_panel);

            NavigationButtons.SetOneLongAccentButton(I18N.CONTINUE, delegate
            {
                // Name and surname are read when the button is tapped, so the backend gets the
                // current text of all three fields.
                LpBackend.Instance.OnClickedNextButtonOnExternalRegistrationFormScreen(phoneInput.Text, FindViewById<EditText>(Resource.Id.external_registration_enter_personal_name_edit_text).Text, FindViewById<EditText>(Resource.Id.external_registration_enter_personal_surname_edit_text).Text);
            });
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // Up closes this form and skips the base handler.
                    Finish();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnEditTextError(string error, TextFieldErrorType type)
        {
            // Each error type goes to its own wrapper; types not listed are ignored.
            switch (type)
            {
                case TextFieldErrorType.ExternalRegistrationFormScreenPhoneError:
                    // Errors are enabled on the wrapper before the message is set.
                    _phoneInputWrapper.SetErrorEnabled(true);
                    _phoneInputWrapper.SetError(error);
                    break;
                case TextFieldErrorType.ExternalRegistrationFormScreenNameError:
                    _nameInputWrapper.SetErrorEnabled(true);
                    _nameInputWrapper.SetError(error);
                    break;
                case TextFieldErrorType.ExternalRegistrationFormScreenSurnameError:
                    _surnameInputWrapper.SetErrorEnabled(true);
                    _surnameInputWrapper.SetError(error);
                    break;
            }
        }
    }
}
