/*
 * Base for loyalty cards: it reads the card's QR code from XML on top of the Card fields.
 */
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards
{
    [DataContract]
    public abstract class LoyaltyCard : Card
    {
        [DataMember] public string QrCode { get; set; }
        /// <summary>
        /// The constructor never sets this, so it starts null until assigned from outside.
        /// </summary>
        [DataMember] public string DigitalCodeForCurrentQrCode { get; set; }

        protected LoyaltyCard(XElement e) : base(e)
        {
            QrCode = e.GetCData("qr-code");
        }
    }
}
