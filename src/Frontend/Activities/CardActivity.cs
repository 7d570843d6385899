/*
 * Shows one card, fetched by the CARD_ID intent extra, and adds features by its runtime type. A
 * LoyaltyCard gets a QR string that can be switched to a digital code, a FormCard gets a text
 * field per question and a send button, and a ShowGiftCertificatesCard gets a list of gift items.
 * The three type checks are independent, so a card matching several gets each section. ShowQrCode
 * and ShowDigitalCode are public, so code outside the activity can switch which code is visible,
 * while the buttons only report clicks to the backend.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;

namespace Frontend.Activities
{
    /// <summary>
    /// The card in CARD_ID: text and image; a loyalty card its QR string or digital code, a form card
    /// its questions, the gift-certificates card the items to buy.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait, ParentActivity = typeof(MainScreenActivity))]
    public class CardActivity : BaseActivity
    {
        /// <summary>
        /// Kept in a field because the send handler and the async image load read its Id after
        /// OnCreate returns.
        /// </summary>
        private AbstractCard _card;
        private TextView _qrCode;
        private TextView _digitalCode;
        private Button _digitalCodeButton;
        private Button _qrCodeButton;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.card_screen);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            _showPointsAction = false;

            _card = LpBackend.Instance.GetCard(Intent.GetIntExtra("CARD_ID", -1));
            SupportActionBar.Title = _card.PreviewText;
            FindViewById<TextView>(Resource.Id.card_text).Text = _card.Text;
            LoadImage(FindViewById<ImageView>(Resource.Id.card_image));
            // These four views are kept in fields because ShowQrCode and ShowDigitalCode toggle
            // them later. They are looked up for every card type, not only loyalty cards.
            _qrCode = FindViewById<TextView>(Resource.Id.card_qr_code);
            _digitalCode = FindViewById<TextView>(Resource.Id.card_digital_code);
            _digitalCodeButton = FindViewById<Button>(Resource.Id.card_digital_code_button);
            _qrCodeButton = FindViewById<Button>(Resource.Id.card_qr_code_button);

            var loyaltyCard = _card as LoyaltyCard;
            if (loyaltyCard != null)
            {
                _qrCode.Text = loyaltyCard.QrCode;
                // The handler gives the backend both the QR string and the card itself.
                _digitalCodeButton.Click += delegate { LpBackend.Instance.OnClickedShowDigitalCodeButtonOnLoyaltyCardScreen(loyaltyCard.QrCode, loyaltyCard); };
                _qrCodeButton.Click += delegate { LpBackend.Instance.OnClickedShowQrCodeButtonOnLoyaltyCardScreen(); };
                // Starts in the QR state: the QR string is visible, and the digital code and the
                // back-to-QR button are hidden.
                ShowQrCode();
                LpBackend.Instance.OnNavigatedToLoyaltyCardValidationScreen(loyaltyCard);
            }

            var formCard = _card as FormCard;
            if (formCard != null)
            {
                // Answers are keyed by question id. With a duplicate id, every field is still
                // added to the layout, but the map keeps only the last one, so only that field's
                // text is sent.
                var answers = new Dictionary<int, EditText>();
                foreach (var question in formCard.Questions)
                {
                    // Each field starts with the stored answer and shows the question as its hint.
                    // All of them share the same view id.
                    answers[question.Id] = new EditText(this) { Id = Resource.Id.card_question, Hint = question.Text, Text = question.Answer };
                    FindViewById<ViewGroup>(Resource.Id.card_items).AddView(answers[question.Id]);
                }
                var sendButton = FindViewById<Button>(Resource.Id.card_send_button);
                sendButton.Visibility = ViewStates.Visible;
                sendButton.Click += delegate
                {
                    // Texts are read when the button is clicked, so the map holds what the user
                    // typed at that moment, for example {3: "yes"}.
                    LpBackend.Instance.OnClickedSendButtonOnFormCardScreen(_card.Id, answers.ToDictionary(answer => answer.Key, answer => answer.Value.Text));
                };
            }

            if (_card is ShowGiftCertificatesCard)
            {
                // A null item list becomes an empty one, which shows no rows.
                var items = Engine.Instance.Model.GiftCertificateItems ?? new List<GiftCertificateItem>();
                var list = FindViewById<ListView>(Resource.Id.card_gift_items);
                list.Adapter = new ArrayAdapter<string>(this, Resource.Layout.list_item, items.Select(item =>
                    item.Name + " " + LpBackend.Instance.FormatInputSumForPayment((double)item.Price) + LpBackend.Instance.CurrencyString).ToList());
                // The click position indexes items directly, because the adapter rows were built
                // from this same list in the same order.
                list.ItemClick += (sender, args) => LpBackend.Instance.OnClickedGiftCertificateItem(items[args.Position].Id);
            }
        }

        public void ShowQrCode()
        {
            _qrCode.Visibility = ViewStates.Visible;
            _digitalCode.Visibility = ViewStates.Gone;
            _qrCodeButton.Visibility = ViewStates.Gone;
            // Shown only when the backend allows it. Otherwise both buttons are hidden in the QR
            // state.
            _digitalCodeButton.Visibility = LpBackend.Instance.NeedToShowDigitalQrCodeButtonOnLoyaltyCardScreen() ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// The reverse of ShowQrCode: it shows the given code along with a button back to the QR
        /// view.
        /// </summary>
        public void ShowDigitalCode(string code)
        {
            _digitalCode.Text = code;
            _digitalCode.Visibility = ViewStates.Visible;
            _qrCodeButton.Visibility = ViewStates.Visible;
            _qrCode.Visibility = ViewStates.Gone;
            _digitalCodeButton.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// As async void, it finishes after OnCreate has returned. When the backend returns null,
        /// the image view stays empty.
        /// </summary>
        private async void LoadImage(ImageView imageView)
        {
            var image = await LpBackend.Instance.GetCardImage(_card.Id);
            if (image != null)
                imageView.SetImageBitmap(BitmapFactory.DecodeByteArray(image.Image, 0, image.Image.Length));
        }
    }
}
