/*
 * A navigation bar view that inflates its layout into itself and offers a left/right button pair,
 * a single wide button, a price label and an info icon. Init looks up the child views, hides the
 * price, coin and info parts, and draws the info button with the icon font. SetButtons shows the
 * button row and swaps each button's click handler, detaching the handler it attached last time.
 * When no button, price or info part is visible, it collapses the view to zero height, and it
 * restores the remembered height on a later call. The Enabled properties pass straight through to
 * the buttons.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Util;
using Android.Runtime;
using Android.Widget;

using BackendLibrary;
using BackendLibrary.Utils.i18n;

using Frontend.Helpers;

namespace Frontend.Customviews
{
    public class NavigationButtonsView : RelativeLayout
    {
        /// <summary>
        /// Paired with LeftButtonHandler: that field keeps the handler SetButtons last attached, so
        /// the next call can detach it.
        /// </summary>
        protected Button LeftNaviButton;
        protected EventHandler LeftButtonHandler;
        protected Button RightNaviButton;
        protected EventHandler RighButtonHandler;
        public TextView CardPrice;
        public TextView CardCoin;
        public ViewGroup PriceContainer;
        public ViewGroup InfoButtonContainer;
        public TextView InfoButton;
        public Button SingleNaviButton;

        /// <summary>
        /// Last positive layout height seen before a collapse. 0 means no height has been recorded
        /// yet.
        /// </summary>
        protected int OriginalHeight = 0;

        /// <summary>
        /// Runtime-handle constructor used when wrapping an existing Java object. It does not call
        /// Init, so the child-view fields stay unassigned on this path.
        /// </summary>
        protected NavigationButtonsView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public NavigationButtonsView(Context context) : base(context)
        {
            Init(context);
        }

        public NavigationButtonsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }

        public NavigationButtonsView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init(context);
        }

        /// <summary>
        /// Inflating with attachToRoot true makes the layout's children children of this view,
        /// which is why FindViewById on the result finds them.
        /// </summary>
        private void Init(Context context)
        {
            LayoutInflater mInflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            var view = mInflater.Inflate(Resource.Layout.NavigationButtonsViewLayout, this, true);

            LeftNaviButton = view.FindViewById<Button>(Resource.Id.left_navi_button);
            RightNaviButton = view.FindViewById<Button>(Resource.Id.right_navi_button);
            CardPrice = view.FindViewById<TextView>(Resource.Id.card_price);
            CardCoin = view.FindViewById<TextView>(Resource.Id.card_coin);
            SingleNaviButton = view.FindViewById<Button>(Resource.Id.single_navi_button);
            InfoButton = view.FindViewById<TextView>(Resource.Id.infobutton);
            PriceContainer = view.FindViewById<ViewGroup>(Resource.Id.card_price_container);
            InfoButtonContainer = view.FindViewById<ViewGroup>(Resource.Id.infobutton_container);

            // The price, coin and info parts start hidden. SetCardPrice shows the price and coin
            // text views but leaves PriceContainer's visibility as it is.
            CardPrice.Visibility = ViewStates.Gone;
            CardCoin.Visibility = ViewStates.Gone;
            InfoButtonContainer.Visibility = ViewStates.Gone;
            PriceContainer.Visibility = ViewStates.Gone;

            // LoadTypeface caches by file name, so every instance shares one Typeface object.
            var iconTypeface = FontsLoader.LoadTypeface(context, FontsLoader.IconFontFilename);
            InfoButton.SetTypeface(iconTypeface, TypefaceStyle.Normal);

            InfoButton.Text = FontsLoader.IconFontSymbols.LetterI;
        }

        /// <summary>
        /// Fills only the left slot. The right name defaults to null, so the right button is
        /// hidden.
        /// </summary>
        public void SetOneSimpleButton(string buttonName, EventHandler buttonAction)
        {
            SetButtons(buttonName, buttonAction);
        }

        /// <summary>
        /// Null left name hides the left button; only the right button is shown.
        /// </summary>
        public void SetOneAccentButton(string buttonName, EventHandler buttonAction)
        {
            SetButtons(null, null, buttonName, buttonAction);
        }

        /// <summary>
        /// A null or empty name hides that button and attaches no handler. A button's text is
        /// always the upper-cased name.
        /// </summary>
        public void SetButtons(string leftButtonName, EventHandler leftButtonAction, string rightButtonName = null, EventHandler rightButtonAction = null)
        {
            SingleNaviButton.Visibility = ViewStates.Gone;
            FindViewById<ViewGroup>(Resource.Id.navigation_buttons_linearlayout).Visibility = ViewStates.Visible;

            // Detaching first keeps repeated calls from stacking handlers; without it, one tap
            // would run every handler ever passed in.
            LeftNaviButton.Click -= LeftButtonHandler;
            RightNaviButton.Click -= RighButtonHandler;

            if (!string.IsNullOrEmpty(leftButtonName)) {
                LeftNaviButton.Visibility = ViewStates.Visible;
                LeftNaviButton.Text = leftButtonName.ToUpper();
                LeftNaviButton.Click += leftButtonAction;
                LeftButtonHandler = leftButtonAction;
            } else {
                LeftNaviButton.Visibility = ViewStates.Gone;
            }

            if (!string.IsNullOrEmpty(rightButtonName)) {
                RightNaviButton.Visibility = ViewStates.Visible;
                RightNaviButton.Text = rightButtonName.ToUpper();
                RightNaviButton.Click += rightButtonAction;
                RighButtonHandler = rightButtonAction;
            } else {
                RightNaviButton.Visibility = ViewStates.Gone;
            }

            ViewGroup.LayoutParams layoutParams = this.LayoutParameters;

            // Example: height 120 and nothing visible, so OriginalHeight becomes 120 and the
            // height becomes 0. A later call with a name restores 120.
            if (LeftNaviButton.Visibility == ViewStates.Gone && RightNaviButton.Visibility == ViewStates.Gone
                && InfoButtonContainer.Visibility == ViewStates.Gone && PriceContainer.Visibility == ViewStates.Gone) {

                OriginalHeight = layoutParams.Height > 0 ? layoutParams.Height : OriginalHeight;
                layoutParams.Height = 0;

            } else {

                layoutParams.Height = OriginalHeight > 0 ? OriginalHeight : layoutParams.Height;
            }

            // Reassigning LayoutParameters is what makes the new height take effect.
            this.LayoutParameters = layoutParams;
        }

        /// <summary>
        /// Shows only the wide button inside the row. Each call adds buttonAction to Click without
        /// removing earlier handlers, and the height is left unchanged.
        /// </summary>
        public void SetOneLongAccentButton(string buttonName, EventHandler buttonAction)
        {
            LeftNaviButton.Visibility = ViewStates.Gone;
            RightNaviButton.Visibility = ViewStates.Gone;

            FindViewById<ViewGroup>(Resource.Id.card_price_container).Visibility = ViewStates.Gone;
            FindViewById<ViewGroup>(Resource.Id.navigation_buttons_linearlayout).Visibility = ViewStates.Visible;

            SingleNaviButton.Visibility = ViewStates.Visible;
            SingleNaviButton.Text = buttonName.ToUpper();
            SingleNaviButton.Click += buttonAction;
        }

        /// <summary>
        /// The coin view is shown only when needToShowCoin is true. Calling again replaces the
        /// text.
        /// </summary>
        public void SetCardPrice(bool needToShowCoin, string priceText)
        {
            CardPrice.Visibility = ViewStates.Visible;
            CardPrice.Text = priceText;
            CardCoin.Visibility = needToShowCoin ? ViewStates.Visible : ViewStates.Gone;
        }

        public bool LeftButtonEnabled
        {
            get { return LeftNaviButton.Enabled; }
            set { LeftNaviButton.Enabled = value; }
        }

        public bool RightButtonEnabled
        {
            get { return RightNaviButton.Enabled; }
            set { RightNaviButton.Enabled = value; }
        }

        public bool OneLongButtonEnabled
        {
            get { return SingleNaviButton.Enabled; }
            set { SingleNaviButton.Enabled = value; }
        }
    }
}
