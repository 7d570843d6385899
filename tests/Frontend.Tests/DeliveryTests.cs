/*
 * Drives the delivery menu on the device through Phone. The route goes from the main screen into
 * the menu, a category and back, and each card_price line is checked for its item count and money
 * sum. It also opens the menu from the drawer and starts a category with an unknown id. Each Phone
 * is disposed by its using block.
 */
using Xunit;

namespace Frontend.Tests
{
    [Collection("phone")]
    public class DeliveryTests
    {
        private readonly ServerFixture _server;

        /// <summary>
        /// The constructor takes the ServerFixture of the "phone" collection, so every test class
        /// in that collection talks to the same server URL.
        /// </summary>
        public DeliveryTests(ServerFixture server)
        {
            _server = server;
        }

        // A first launch on the main screen, the welcome points message closed.
        private Phone MainScreen()
        {
            var phone = new Phone(_server.Url);
            phone.ToMainScreen();
            phone.WaitFor("Welcome! +25 points");
            phone.Do("back");
            return phone;
        }

        [Fact]
        public void MenuCardThenCategoryThenItemsGoIntoTheCart()
        {
            using (var phone = MainScreen())
            {
                // The empty cart reads 0 items and 0.00 on the menu card.
                var screen = phone.Do("tap SpecialCardView 1");
                Assert.Contains("== screen DeliveryMenuActivity\ntitle \"Delivery\"", screen);
                Assert.Contains("CardTextView TextView \"Drinks\"", screen);
                Assert.Contains("card_price TextView \"0 / 0.00 руб.\"", screen);

                screen = phone.Do("tap square_card_container 0");
                Assert.Contains("== screen CategoryActivity\ntitle \"Pizza\"", screen);
                Assert.Contains("\"Margherita\"", screen);
                Assert.Contains("CardPriceTextView TextView \"450\"", screen);

                // Margherita (450) and Pepperoni, each tapped once, give 2 items for 970.00, so
                // Pepperoni costs 520. The split count minus one counts the badges, two of which
                // read 1.
                phone.Do("tap square_card_container 0");
                screen = phone.Do("tap square_card_container 1");
                Assert.Contains("\"Pepperoni\"", screen);
                Assert.Equal(2, screen.Split("CardOrderBadgeTextView TextView \"1\"").Length - 1);
                Assert.Contains("card_price TextView \"2 / 970.00 руб.\"", screen);

                // Back on the menu, the Pizza category carries badge 2 and the same sum. A
                // screenview is recorded for the menu, and no CLOSED record appears while moving
                // between screens.
                screen = phone.Do("up");
                Assert.Contains("== screen DeliveryMenuActivity", screen);
                Assert.Contains("\"Pizza\"", screen);
                Assert.Contains("CardOrderBadgeTextView TextView \"2\"", screen);
                Assert.Contains("card_price TextView \"2 / 970.00 руб.\"", screen);
                Assert.Contains("screen=DeliveryMenuScreen hit=screenview", screen);
                Assert.DoesNotContain("APPLICATION action=CLOSED", screen);

                phone.Do("tap square_card_container 1");
                // Espresso is priced in points: counted, but not in the money sum.
                Assert.Contains("card_price TextView \"3 / 970.00 руб.\"", phone.Do("tap square_card_container 1"));
                phone.Do("up");

                // The first up leaves the category and the second leaves the menu for the main
                // screen.
                Assert.Contains("== screen MainScreenActivity", phone.Do("up"));
            }
        }

        [Fact]
        public void DrawerOpensTheMenuAndAnUnknownCategoryClosesAtOnce()
        {
            using (var phone = MainScreen())
            {
                phone.Do("up");
                Assert.Contains("== screen DeliveryMenuActivity", phone.Do("tap name 1"));

                // Starting CategoryActivity with id 999 lands back on the menu at once, with the
                // cart still empty.
                var screen = phone.Do("start CategoryActivity DELIVERY_CATEGORY_ID=999");
                Assert.Contains("== screen DeliveryMenuActivity", screen);
                Assert.Contains("card_price TextView \"0 / 0.00 руб.\"", screen);
            }
        }
    }
}
