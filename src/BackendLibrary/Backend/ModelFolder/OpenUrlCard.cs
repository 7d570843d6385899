/*
 * A card that opens a URL, with flags for opening in the full browser and for needing a payment
 * token.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class OpenUrlCard : AbstractCard
    {
        [DataMember] public string Url { get; set; }
        [DataMember] public bool OpenInFullBrowser { get; set; }
        [DataMember] public bool NeedPaymentToken { get; set; }

        public OpenUrlCard(XElement e) : base(e)
        {
            // The URL and both flags are attributes of the "url" child element.
            var url = e.Element("url");
            Url = url.GetAttributeValue("value");
            // Convert.ToBoolean maps null to false and throws on text other than true/false.
            OpenInFullBrowser = Convert.ToBoolean(url.GetAttributeValue("full-browser"));
            NeedPaymentToken = Convert.ToBoolean(url.GetAttributeValue("payment-token"));
        }
    }
}
