/*
 * Turns the raw XML of a server reply into a typed response object. Parse reads the root element's
 * type attribute and hands the whole string to the matching response class. That class's
 * constructor calls Root, which parses the string again and records the protocol version before
 * the constructor reads its own fields.
 */
using System.Xml.Linq;
using BackendLibrary.Backend.Network.Responses;

namespace BackendLibrary.Backend.Network.ResponseParser
{
    public static class ResponseFactory
    {
        public static Response Parse(string xml)
        {
            // Invalid XML throws here, before any response object exists.
            switch (XDocument.Parse(xml).Root.GetAttributeValue("type"))
            {
                case "error": return new ErrorResponse(xml);
                case "get-partner-info": return new GetPartnerInfoResponse(xml);
                case "get-languages": return new GetLanguagesResponse(xml);
                case "get-cities": return new GetCitiesResponse(xml);
                case "get-i18n": return new GetI18NResponse(xml);
                case "sync": return new SyncResponse(xml);
                case "sync-geofences": return new SyncGeofencesResponse(xml);
                case "sync-gift-certificates": return new SyncGiftCertificatesResponse(xml);
                case "log": return new LogResponse(xml);
                case "generate-invite-friend-promo-code": return new GenerateInviteFriendPromoCodeResponse(xml);
                case "submit-form": return new SubmitFormResponse(xml);
                case "get-digital-code-for-qrcode": return new GetDigitalCodeForQrCodeResponse(xml);
                case "get-best2pay-token": return new GetBest2PayTokenResponse(xml);
                case "send-user-data": return new SendUserDataResponse(xml);
                case "get-bound-bank-cards": return new GetBoundBankCardsResponse(xml);
                case "unbind-bank-card": return new UnbindBankCardResponse(xml);
                case "payment-intent": return new PaymentIntentResponse(xml);
                // A missing or unrecognised type lands here; the initializer runs after the
                // ErrorResponse constructor, so it replaces any error-type read from the XML.
                default: return new ErrorResponse(xml) { ErrorType = "unknown-response-type" };
            }
        }

        /// <summary>
        /// Returns the root so the caller can read its own fields; a missing protocol-version
        /// attribute leaves ProtocolVersion null.
        /// </summary>
        internal static XElement Root(Response response, string xml)
        {
            XElement root = XDocument.Parse(xml).Root;
            response.ProtocolVersion = root.GetAttributeValue("protocol-version");
            return root;
        }
    }
}
