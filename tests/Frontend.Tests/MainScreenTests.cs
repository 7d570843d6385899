/*
 * Checks the main screen after sync on the device. The points message shows once across launches,
 * each row type is listed, MORE and child sections expand in place, and the feedback card can be
 * rated or dismissed. Card taps open the loyalty card with its QR and digital codes, a form card,
 * a payment URL and the delivery menu, and the drawer rows share a promo code. Shown lets a test
 * take a tap's output when it already holds the awaited text, and wait otherwise.
 */
using Xunit;

namespace Frontend.Tests
{
    [Collection("phone")]
    public class MainScreenTests
    {
        private readonly ServerFixture _server;

        public MainScreenTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// The screen when it already shows the text, else the screen once it does.
        /// </summary>
        private static string Shown(Phone phone, string screen, string text)
        {
            // Checking the given screen first avoids waiting for a change when the tap's own
            // output already holds the text.
            return screen.Contains(text) ? screen : phone.WaitFor(text);
        }

        [Fact]
        public void ServerMessageWithPointsShowsOnceInThePointsDialog()
        {
            string data;
            using (var phone = new Phone(_server.Url))
            {
                // The dialog shows +25 and the welcome text, and tapping its parent closes it.
                var screen = Shown(phone, phone.ToMainScreen(), "tvDialogPoints");
                Assert.Contains("tvDialogPoints TextView \"+25 \"\n  tvDialogText TextView \"Welcome! +25 points\"", screen);
                Assert.DoesNotContain("== dialog", phone.Do("tap llDialogParent"));
                phone.Do("wait"); // the model is saved in the background
                data = phone.Data;
            }
            // A second launch on the same data must not show the points dialog again.
            using (var phone = new Phone(_server.Url, data))
                Assert.DoesNotContain("tvDialogPoints", phone.WaitFor("== screen MainScreenActivity"));
        }

        [Fact]
        public void MainScreenListsTheSyncedRowsOfEachType()
        {
            using (var phone = new Phone(_server.Url))
            {
                var screen = phone.ToMainScreenWithWelcomeClosed();
                Assert.Contains("MainScreenSectionHeaderTextView TextView \"Loyalty\"", screen);
                Assert.Contains("FeedbackCardText TextView \"Rate us\"", screen);
                // The newlines and spaces inside these expected strings fix how the views are
                // nested, not only that they are present.
                Assert.Contains("SpecialCardImageView ImageView image\n      SectionHeaderOverlayView FrameLayout\n        SpecialCardTextView TextView \"Bonus card\"", screen);
                Assert.Contains("CardTextView TextView \"Discount card\"", screen);
                Assert.Contains("#4 v2_element_image ImageView image", screen);
                // Free coffee's price 150 and bonus marker A come somewhere below its name, and
                // the lazy (.*\n)*? spans the lines in between.
                Assert.Matches("\"Free coffee\"\\n(.*\\n)*? *CardPriceTextView TextView \"150\"\\n *CardPriceBonusTextView TextView \"A\"", screen);
                // The offer dates must read as two digits, two digits and four digits, separated
                // by dots.
                Assert.Matches("CardNotOfferDateLabel TextView \"\\d\\d\\.\\d\\d\\.\\d{4}\"", screen);
                Assert.Matches("OfferDateFromLabel TextView \"\\d\\d\\.\\d\\d\\.\\d{4}\"", screen);
                // The child section's header image was downloaded, so it shows instead of its name.
                Assert.Contains("MainScreenRowChildSectionImage ImageView image\n      MainScreenRowChildSectionText TextView \"Partners\" gone", screen);
                // The trailing \n requires the MORE line to end right after its text, so it
                // carries no gone or disabled mark.
                Assert.Contains("MainScreenSectionHeaderMoreButton Button \"MORE\"\n", screen);
                // Split the bill stays hidden until MORE is tapped, as the next test shows.
                Assert.DoesNotContain("Split the bill", screen);
            }
        }

        [Fact]
        public void MoreExpandsSectionsInPlaceAndTheFeedbackCardIsRatedOrDismissed()
        {
            using (var phone = new Phone(_server.Url))
            {
                phone.ToMainScreenWithWelcomeClosed();
                // MORE reveals Split the bill, and tapping the child section reveals Moscow news.
                Assert.Contains("\"Split the bill\"", phone.Do("tap MainScreenSectionHeaderMoreButton"));
                Assert.Contains("\"Moscow news\"", phone.Do("tap MainScreenRowChildSection"));
                // Star 3 brings up the rating dialog, waited for when the tap's output does not
                // hold it yet.
                var screen = Shown(phone, phone.Do("tap rating_star 3"), "== dialog");
                Assert.Contains("message TextView \"How do you like our service?\"", screen);
                phone.Do("dialog OK");
                // The rating went with the sync; the server no longer sends the card.
                Assert.DoesNotContain("Rate us", phone.Do("wait"));
            }
            // A second Phone, without reused data, dismisses the card instead, and it is gone
            // after the wait too.
            using (var phone = new Phone(_server.Url))
            {
                phone.ToMainScreenWithWelcomeClosed();
                phone.Do("tap FeedbackCardDismissButton");
                Assert.DoesNotContain("Rate us", phone.Do("wait"));
            }
        }

        [Fact]
        public void CardTapsOpenLoyaltyFormUrlAndMenuCards()
        {
            using (var phone = new Phone(_server.Url))
            {
                phone.ToMainScreenWithWelcomeClosed();
                // The opening is recorded in the tap's own output, and the hint dialog is waited
                // for afterwards.
                var screen = phone.Do("tap SpecialCardView");
                Assert.Contains("category=BONUS_CARD action=OPENED", screen);
                screen = Shown(phone, screen, "== dialog");
                Assert.Contains("== screen CardActivity\ntitle \"Bonus card\"\ncard_image ImageView image\n", screen);
                // The QR text starts with 1632-10-, and 10 is the card's label in the analytics
                // record.
                Assert.Matches("card_qr_code TextView \"1632-10-\\w+\"", screen);
                Assert.Contains("message TextView \"Show this code to the cashier\"", screen);
                // Closing the hint shows it once more as a popup, and no more.
                Assert.Contains("Show this code to the cashier", phone.Do("dialog OK"));
                Assert.DoesNotContain("== dialog", phone.Do("dialog OK"));
                // After the digital code button, the test waits until the QR button is shown, then
                // expects six digits. Switching back hides that button again.
                screen = Shown(phone, phone.Do("tap card_digital_code_button"), "card_qr_code_button Button \"Show the QR code\"\n");
                Assert.Matches("card_digital_code TextView \"\\d{6}\"", screen);
                screen = phone.Do("tap card_qr_code_button");
                Assert.Contains("card_qr_code TextView \"1632-10-", screen);
                Assert.Contains("card_qr_code_button Button \"Show the QR code\" gone", screen);

                phone.Do("back");
                // The third card is the form card. Answering its question with Pizza brings Thank
                // you, and OK returns to the main screen.
                screen = Shown(phone, phone.Do("tap CardTextView 3"), "card_question");
                Assert.Contains("card_question EditText hint \"Your favourite dish?\"", screen);
                phone.Do("type card_question Pizza");
                Shown(phone, phone.Do("tap card_send_button"), "message TextView \"Thank you\"");
                Shown(phone, phone.Do("dialog OK"), "== screen MainScreenActivity");

                // The wait's output is appended because the VIEW intent for the payment URL may be
                // recorded after the tap returns.
                screen = phone.Do("tap CardTextView 4") + phone.Do("wait");
                Assert.Matches("record activity: android.intent.action.VIEW https://pay.example.org/order\\?id=31&token=\\S+", screen);
                screen = Shown(phone, phone.Do("tap SpecialCardView 1"), "== screen DeliveryMenuActivity");
                Assert.Contains("section_header TextView \"Delivery\"", screen);
            }
        }

        [Fact]
        public void DrawerListsItemsWithIconsAndSharesAPromoCode()
        {
            using (var phone = new Phone(_server.Url))
            {
                phone.ToMainScreenWithWelcomeClosed();
                var screen = phone.Do("up");
                // Each expected row pairs the text of the icon's TextView with the row's name on
                // the next line.
                foreach (var row in new[] { "D\"\n      name TextView \"Main", "s\"\n      name TextView \"Delivery",
                    "q\"\n      name TextView \"Split the bill", "G\"\n      name TextView \"Invite a friend", "E\"\n      name TextView \"Support" })
                    Assert.Contains("imageview TextView \"" + row + "\"", screen);
                // Rows count from 0 in the order listed above, so name 3 is Invite a friend.
                // Selecting it is recorded and shows a six-character code of capitals and digits.
                Assert.Contains("category=SIDEBAR action=ITEM_SELECTED label=Invite a friend", phone.Do("tap name 3"));
                Assert.Matches("Code for your friend: [A-Z0-9]{6}", phone.WaitFor("Code for your friend"));
                phone.Do("dialog OK");
                phone.Do("up");
                // name 2 is Split the bill, which opens as a CardActivity titled Share an order.
                Assert.Contains("card_text TextView \"Share an order\"", Shown(phone, phone.Do("tap name 2"), "== screen CardActivity"));
            }
        }
    }
}
