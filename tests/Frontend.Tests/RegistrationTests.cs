/*
 * These tests check the external registration of partner 1658: a known phone through its SMS code,
 * an unknown phone through the registration form, and the error shown on each wrong field.
 * StartScreen starts a phone with empty storage at the greeting screen and checks its texts. SMS
 * codes are read from the server's output, so each read follows the tap that sends the code.
 */
using Xunit;

namespace Frontend.Tests
{
    /// <summary>
    /// Partner 1658 requires the external registration: loading stops at the start screen until a phone passes its SMS code.
    /// </summary>
    [Collection("phone")]
    public class RegistrationTests
    {
        /// <summary>
        /// The text is appended to a wrapper's id, so one constant matches the error line of any
        /// field.
        /// </summary>
        private const string Error = " TextInputLayout error \"Check the data\"";

        private readonly ServerFixture _server;

        public RegistrationTests(ServerFixture server)
        {
            _server = server;
        }

        private Phone StartScreen()
        {
            var phone = new Phone(_server.Url, null, "partner_id=1658");
            var screen = phone.WaitFor("== screen ExternalRegistrationGreetingActivity");
            Assert.Contains("external_registration_welcome_text TextView \"Housing service\"", screen);
            Assert.Contains("external_registration_eula_link TextView \"Terms of use\"", screen);
            return phone;
        }

        [Fact]
        public void AKnownPhoneGoesByItsSmsCodeToTheMainScreen()
        {
            using (var phone = StartScreen())
            {
                Assert.Contains("StyledEditText \"+7 (916) 123-45-67\"", phone.Do("type external_registration_enter_phone_edit_text 9161234567"));
                // Once ten digits are in, an extra digit leaves the masked number as it was.
                Assert.Contains("StyledEditText \"+7 (916) 123-45-67\"", phone.Do("type external_registration_enter_phone_edit_text 8"));
                phone.Do("tap single_navi_button");
                // The timer text changes as it counts, so only its leading "0" is matched.
                Assert.Contains("sms_timer_text TextView \"0", phone.WaitFor("== screen ExternalRegistrationSmsActivity", "wait 500"));
                // Tapping with the code field still empty puts the error on the code's wrapper.
                Assert.Contains("sms_code_wrapper" + Error, phone.Do("tap single_navi_button"));
                phone.Do("type sms_code_edit_text " + _server.SmsCode("+79161234567"));
                phone.Do("tap single_navi_button");
                phone.WaitFor("Choose your language", "wait 500");
                phone.Do("dialog English");
                // The main screen that is reached shows this partner's "My bills".
                Assert.Contains("\"My bills\"", phone.WaitFor("== screen MainScreenActivity", "wait 500"));
            }
        }

        [Fact]
        public void AnUnknownPhoneIsRegisteredThroughTheForm()
        {
            using (var phone = StartScreen())
            {
                phone.Do("type external_registration_enter_phone_edit_text 9036660601");
                // The checkbox is checked before the first tap, and the server's answer is a
                // dialog saying the number is not registered.
                phone.Do("check external_registration_entry_checkbox");
                phone.Do("tap single_navi_button");
                Assert.Contains("The phone +7 (903) 666-06-01 is not registered.", phone.WaitFor("not registered"));
                phone.Do("dialog OK");
                // After the dialog is closed, the check command is sent again before the tap that
                // opens the registration form.
                phone.Do("check external_registration_entry_checkbox");
                phone.Do("tap single_navi_button");
                // The registration form arrives with the phone already filled in and masked.
                Assert.Contains("StyledEditText \"+7 (903) 666-06-01\"", phone.WaitFor("== screen ExternalRegistrationRegisterActivity"));
                phone.Do("type external_registration_enter_personal_name_edit_text Anna");
                phone.Do("type external_registration_enter_personal_surname_edit_text Smirnova");
                phone.Do("tap single_navi_button");
                phone.WaitFor("== screen ExternalRegistrationSmsActivity", "wait 500");
                // The code is read for the number that was just registered.
                phone.Do("type sms_code_edit_text " + _server.SmsCode("+79036660601"));
                phone.Do("tap single_navi_button");
                phone.WaitFor("Choose your language", "wait 500");
                phone.Do("dialog English");
                phone.WaitFor("== screen MainScreenActivity", "wait 500");
            }
        }

        [Fact]
        public void WrongFieldsShowTheirErrors()
        {
            using (var phone = StartScreen())
            {
                phone.Do("type external_registration_enter_phone_edit_text 903666");
                var screen = phone.Do("tap single_navi_button");
                // A six-digit number is refused on its field, with no dialog.
                Assert.Contains("external_registration_phone_edittext_wrapper" + Error, screen);
                Assert.DoesNotContain("== dialog", screen);
                Assert.Contains("We send an SMS code here", phone.Do("tap infobutton"));
                phone.Do("dialog OK");
                // These four digits follow the six already typed, making a full ten-digit number.
                // The tap then opens the registration form.
                phone.Do("type external_registration_enter_phone_edit_text 0602");
                phone.Do("tap single_navi_button");
                phone.WaitFor("== screen ExternalRegistrationRegisterActivity");
                // A 21-letter name and an empty surname must both show errors, while the phone
                // field, now complete, shows none.
                phone.Do("type external_registration_enter_personal_name_edit_text Abcdefghijklmnopqrstu");
                screen = phone.Do("tap single_navi_button");
                Assert.Contains("external_registration_name_edittext_wrapper" + Error, screen);
                Assert.Contains("external_registration_surname_edittext_wrapper" + Error, screen);
                Assert.DoesNotContain("external_registration_phone_edittext_wrapper" + Error, screen);
                Assert.DoesNotContain("== dialog", screen);
            }
        }
    }
}
