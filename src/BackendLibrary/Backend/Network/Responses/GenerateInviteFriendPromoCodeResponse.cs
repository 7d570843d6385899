/*
 * Reads a promo code reply from its promo-code child. The child's value attribute is the code, and
 * its expiration-timestamp attribute is the expiry, which becomes 0 when the attribute is missing.
 */
using System;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    public class GenerateInviteFriendPromoCodeResponse : Response
    {
        public string Code { get; }
        public long ExpirationTimestamp { get; }

        public GenerateInviteFriendPromoCodeResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            Code = root.GetAttributeValueTag("promo-code");
            ExpirationTimestamp = Convert.ToInt64(root.Element("promo-code").GetAttributeValue("expiration-timestamp"));
        }
    }
}
