/*
 * Gives an EditText two modes: a read-only sum field, and a phone field that is rebuilt from its
 * digits on every edit. FormatPhone unsubscribes itself from TextChanged before writing Text, so
 * its own write does not re-enter it. It subscribes again at the end, which also keeps repeated
 * SetLpPhoneStyle calls down to one handler.
 */
using System.Linq;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Widget;
using BackendLibrary;

namespace Frontend.Customviews
{
    public class StyledEditText : EditText
    {
        /// <summary>
        /// This is the digit count after the last reformat. If the text shrank but the count stayed
        /// the same, only a separator was deleted.
        /// </summary>
        private int _phoneDigits;

        public StyledEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// A sum to pay: shown, not edited.
        /// </summary>
        public void SetLpSumInputStyle()
        {
            Focusable = false;
            KeyListener = null;
        }

        /// <summary>
        /// Keeps the text in the form PhonePrefix (ddd) ddd-dd-dd while digits are typed; deleting a
        /// separator deletes the digit before it.
        /// </summary>
        public void SetLpPhoneStyle()
        {
            InputType = InputTypes.ClassPhone;
            FormatPhone(this, null);
        }

        private void FormatPhone(object sender, TextChangedEventArgs args)
        {
            TextChanged -= FormatPhone;
            var prefix = LpBackend.Instance.PhonePrefix;
            var digits = new string(Text.Replace(prefix, "").Where(char.IsDigit).Take(10).ToArray());
            // Example: deleting the space in "prefix (916) 1" leaves the digits 9161, the same
            // count as before. The last digit is therefore dropped, giving "prefix (916".
            if (args != null && args.BeforeCount > args.AfterCount && digits.Length == _phoneDigits && digits.Length > 0)
                digits = digits.Substring(0, digits.Length - 1);
            _phoneDigits = digits.Length;
            var phone = prefix + " (" + digits.Substring(0, System.Math.Min(3, digits.Length));
            if (digits.Length > 3)
                phone += ") " + digits.Substring(3, System.Math.Min(3, digits.Length - 3));
            if (digits.Length > 6)
                phone += "-" + digits.Substring(6, System.Math.Min(2, digits.Length - 6));
            if (digits.Length > 8)
                phone += "-" + digits.Substring(8);
            Text = phone;
            SetSelection(phone.Length);
            TextChanged += FormatPhone;
        }
    }
}
