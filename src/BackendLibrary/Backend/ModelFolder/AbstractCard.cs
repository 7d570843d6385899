/*
 * Base for all cards: reads the common attributes, CDATA texts and preview image from a card
 * element, and is serialized with the model by data contract. FromXml picks the concrete class
 * from the kind attribute, and each subclass calls the XElement base constructor first.
 * GetScreenCardType turns View into a layout for the main screen.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.UserInterface;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public abstract class AbstractCard : IMainScreenElement
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string Kind { get; set; }
        [DataMember] public string View { get; set; }
        [DataMember] public int Priority { get; set; }
        [DataMember] public int Version { get; set; }
        [DataMember] public string PreviewText { get; set; }
        [DataMember] public string Text { get; set; }
        [DataMember] public LPImage PreviewImage { get; set; }
        [DataMember] public bool IsBillsCard { get; set; }

        /// <summary>
        /// For cards built in code rather than from XML, as Bill does.
        /// </summary>
        protected AbstractCard()
        {
        }

        protected AbstractCard(XElement e)
        {
            // Convert maps a null value to 0 (or false for bills), while non-numeric text throws
            // FormatException.
            Id = Convert.ToInt32(e.GetAttributeValue("id"));
            Kind = e.GetAttributeValue("kind");
            View = e.GetAttributeValue("view");
            Priority = Convert.ToInt32(e.GetAttributeValue("priority"));
            Version = Convert.ToInt32(e.GetAttributeValue("version"));
            IsBillsCard = Convert.ToBoolean(e.GetAttributeValue("bills"));
            PreviewText = e.GetCData("preview-text");
            Text = e.GetCData("text");
            // Without a preview-image element, the ?. yields null and LPImage gets a null URL
            // instead of throwing.
            PreviewImage = new LPImage(e.Element("preview-image")?.GetAttributeValue("url"));
        }

        public static AbstractCard FromXml(XElement e)
        {
            switch (e.GetAttributeValue("kind"))
            {
                case "bonus-card": return new BonusCard(e);
                case "discount-card": return new DiscountCard(e);
                case "pay-with-points-card": return new PayWithPointsCard(e);
                case "present": return new Present(e);
                case "offer": return new Offer(e);
                case "form": return new FormCard(e);
                case "open-url": return new OpenUrlCard(e);
                case "pos-on-map": return new PosOnMapCard(e);
                case "make-call": return new MakeCallCard(e);
                case "follow-group-facebook": return new FollowGroupFacebookCard(e);
                case "follow-group-vkontakte": return new FollowGroupVkontakteCard(e);
                case "show-gift-certificates": return new ShowGiftCertificatesCard(e);
                case "multi-item": return new MultiItemCard(e);
                case "menu-card": return new MenuCard(e);
                // Unlisted kinds fall back to the plain Card, so an unknown kind still loads its
                // common fields.
                default: return new Card(e);
            }
        }

        /// <summary>
        /// A period timestamp (ms since epoch UTC) as "dd.MM.yyyy"; 0 (no date) gives "".
        /// </summary>
        protected static string DateText(long timestamp)
        {
            // For example, 86400000 gives 02.01.1970. Using UtcDateTime keeps the device time zone
            // from shifting the day.
            return timestamp == 0 ? "" : DateTimeOffset.FromUnixTimeMilliseconds(timestamp).UtcDateTime.ToString("dd.MM.yyyy");
        }

        public virtual MainScreenElementType GetScreenCardType(ApplicationScreenType screen)
        {
            // Outside the main screen every card is simple, whatever its View. Subclasses such as
            // Bill override this.
            if (screen != ApplicationScreenType.MainScreen)
                return MainScreenElementType.SimpleCardElement;

            switch (View)
            {
                case "special": return MainScreenElementType.SpecialCardElement;
                case "wide": return MainScreenElementType.WideCardElement;
                case "image": return MainScreenElementType.ImageElement;
                default: return MainScreenElementType.SimpleCardElement;
            }
        }
    }
}
