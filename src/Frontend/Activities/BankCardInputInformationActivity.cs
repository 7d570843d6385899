/*
 * Collects a new bank card's number, expiry and CVV. When the pay button is pressed, it passes the
 * raw field texts, the remember-card checkbox state and a zero to
 * LpBackend.Instance.OnClickedPayFromNewCardButton. While the user types, the number is regrouped
 * into blocks of four digits and the expiry gets a slash after two characters. Both text handlers
 * detach themselves while rewriting Text. The card handler reads _prevCardNumberText, which the
 * BeforeTextChanged handler fills just before each edit.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.LogFolder;
using BackendLibrary.Utils.i18n;
using Frontend.Customviews;

namespace Frontend.Activities
{
    [Activity(Theme = "@style/SyveTorTheme", LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class BankCardInputInformationActivity : BaseActivity
    {
        private EditText _actualityPeriodInput;
        private EditText _cardNumberInput;
        private EditText _cvvInput;

        /// <summary>
        /// Card text as it was just before the current edit; the deletion branch of
        /// CardNumberInputOnTextChanged indexes it with the caret position to see whether the
        /// removed character was a group space.
        /// </summary>
        private string _prevCardNumberText;
        private StyledEditText _sumInput;


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.BankCardInputInformationPage);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = I18N.PAYMENT;
            _showPointsAction = false;
            NavigationButtons = FindViewById<NavigationButtonsView>(Resource.Id.navigationButtons);

            bool needToShowSumInput = Intent.GetBooleanExtra("NEED_TO_SHOW_SUM_INPUT", false);
            // Without this extra the field would read "-1" followed by the currency string.
            double sumInputAmount = Intent.GetDoubleExtra("SUM_INPUT_AMOUNT", -1);
            _sumInput = FindViewById<StyledEditText>(Resource.Id.paymentSum);
            _sumInput.Text = sumInputAmount + LpBackend.Instance.CurrencyString;
            _sumInput.Visibility = needToShowSumInput ? ViewStates.Visible : ViewStates.Gone;
            _sumInput.SetLpSumInputStyle();

            _cardNumberInput = FindViewById<EditText>(Resource.Id.cardNumberInput);
            _actualityPeriodInput = FindViewById<EditText>(Resource.Id.actualityPeriodInput);
            _cvvInput = FindViewById<EditText>(Resource.Id.cvvInput);
            TextView aboutCvvText = FindViewById<TextView>(Resource.Id.aboutCvvText);
            CheckBox useAgain = FindViewById<CheckBox>(Resource.Id.useAgain);
            TextView useAgainText = FindViewById<TextView>(Resource.Id.useAgainText);
            TextView certifiedText = FindViewById<TextView>(Resource.Id.certifiedText);

            aboutCvvText.Text = I18N.WHAT_IS_IT;
            certifiedText.Text = I18N.CREDIT_CARD_PCI_DSS_CERTIFIED;
            useAgainText.Text = I18N.REMEMBER_THIS_CARD;
            _cardNumberInput.Hint = I18N.CREDIT_CARD_NUMBER;
            _actualityPeriodInput.Hint = I18N.CREDIT_CARD_DATE;
            _cvvInput.Hint = I18N.CREDIT_CARD_CVV;
            useAgain.Checked = true;
            aboutCvvText.Click += (sender, args) => LpBackend.Instance.OnClickedShowCVVHint();

            // The texts are passed unparsed, so the card number still contains its group spaces
            // and the date its slash, e.g. "1234 5678 9012 3456" and "12/25".
            NavigationButtons.SetOneLongAccentButton(I18N.PAY.ToUpper(),
                (sender, args) => LpBackend.Instance.OnClickedPayFromNewCardButton(_cardNumberInput.Text, _actualityPeriodInput.Text, _cvvInput.Text, useAgain.Checked, 0));

            // BeforeTextChanged fires before TextChanged for the same edit, so the handler on the
            // next line sees the pre-edit text stored here.
            _cardNumberInput.BeforeTextChanged += (sender, args) => _prevCardNumberText = _cardNumberInput.Text;
            _cardNumberInput.TextChanged += CardNumberInputOnTextChanged;
            _actualityPeriodInput.TextChanged += ActualityPeriodInputOnTextChanged;

            // 19 characters hold 16 digits plus the 3 spaces the card handler inserts, since it
            // never adds one after the 16th digit.
            _cardNumberInput.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(19) });
            _actualityPeriodInput.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(5) });
            _cvvInput.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(3) });

            // Post defers this until after layout, when GetHitRect has real bounds; a
            // TouchDelegate on the parent then widens the CVV hint's touch area by 8 pixels per
            // side. Nothing is done if the parent is not a View.
            View cvvParent = aboutCvvText.Parent as View;
            if (cvvParent != null)
                cvvParent.Post(() =>
                {
                    var r = new Android.Graphics.Rect();
                    aboutCvvText.GetHitRect(r);
                    r.Top -= 8;
                    r.Bottom += 8;
                    r.Left -= 8;
                    r.Right += 8;
                    cvvParent.TouchDelegate = new TouchDelegate(r, aboutCvvText);
                });
        }

        /// <summary>
        /// Rebuilds the field from its digits alone, adding a space after every fourth digit except
        /// the sixteenth, and maps the caret from its old position through a digit count to the new
        /// one.
        /// </summary>
        private void CardNumberInputOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            // Assigning Text below raises TextChanged again; detaching first keeps the handler
            // from recursing, and both exit paths reattach it.
            _cardNumberInput.TextChanged -= CardNumberInputOnTextChanged;
            // An empty or blank field is left as is, so deleting the last digit clears the input
            // without reformatting.
            if (string.IsNullOrWhiteSpace(_cardNumberInput.Text))
            {
                _cardNumberInput.TextChanged += CardNumberInputOnTextChanged;
                return;
            }
            int oldCarretPosition = _cardNumberInput.SelectionStart;
            // When one character is deleted and it was a group space, deleting only that space
            // would be undone by the regrouping below, so the space and the digit before it are
            // removed from the previous text instead, and the caret moves back past that digit.
            if (textChangedEventArgs.AfterCount == 0 && textChangedEventArgs.BeforeCount == 1)
                if (oldCarretPosition > 1)
                    if (_prevCardNumberText[oldCarretPosition] == ' ')
                        _cardNumberInput.Text = _prevCardNumberText.Remove(--oldCarretPosition, 2);
            // Turns the caret into the count of digits before it, taking spaces to sit at indexes
            // 4, 9 and 14; the step after regrouping maps it back. Typing "6" after "1234 5" gives
            // caret 7, then 7 - 1 = 6 digits, then 6 + 6/4 = 7 in "1234 56".
            int newCarretPosition = oldCarretPosition - oldCarretPosition/5;

            string newText = _cardNumberInput.Text.Replace(" ", "");
            string result = "";
            var strChars = newText.ToCharArray();

            for (int i = 0; i < strChars.Length; i++)
            {
                char ch = strChars[i];
                if (char.IsDigit(ch))
                {
                    result += ch;
                    // i indexes the space-free text, so typing "1234" yields "1234 " with the
                    // caret at 5.
                    if ((i + 1)%4 == 0 && i != 15)
                        result += " ";
                }
            }
            _cardNumberInput.Text = result;
            newCarretPosition = newCarretPosition + newCarretPosition/4;
            if (newCarretPosition > _cardNumberInput.Text.Length)
                newCarretPosition = _cardNumberInput.Text.Length;
            // A deletion that leaves a trailing space with the caret at the end trims that space
            // too, so backspacing "1234 5" gives "1234" with the caret at 4.
            if (_cardNumberInput.Text.EndsWith(" ") && textChangedEventArgs.AfterCount < textChangedEventArgs.BeforeCount)
                if (newCarretPosition == _cardNumberInput.Text.Length)
                {
                    _cardNumberInput.Text = result.TrimEnd(' ');
                    newCarretPosition = _cardNumberInput.Text.Length;
                }
            _cardNumberInput.SetSelection(newCarretPosition);
            _cardNumberInput.TextChanged += CardNumberInputOnTextChanged;
        }

        /// <summary>
        /// Inserts "/" after the first two characters, so "1225" becomes "12/25", within the
        /// 5-character filter; a deletion that leaves two characters adds none, so the month can be
        /// erased. The caret is always moved to the end, and the handler is detached while Text is
        /// set to avoid re-entry.
        /// </summary>
        private void ActualityPeriodInputOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            _actualityPeriodInput.TextChanged -= ActualityPeriodInputOnTextChanged;
            string newText = _actualityPeriodInput.Text.Replace("/", "");
            if (newText.Length == 2 && textChangedEventArgs.AfterCount > textChangedEventArgs.BeforeCount)
                newText += "/";
            else if (newText.Length > 2)
                newText = newText.Insert(2, "/");
            _actualityPeriodInput.Text = newText;
            _actualityPeriodInput.SetSelection(newText.Length);
            _actualityPeriodInput.TextChanged += ActualityPeriodInputOnTextChanged;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
