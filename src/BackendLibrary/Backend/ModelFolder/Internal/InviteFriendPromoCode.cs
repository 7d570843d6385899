/*
 * Holds a promo code and its expiry timestamp, built from plain values rather than from XML.
 */
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Internal
{
    [DataContract]
    public class InviteFriendPromoCode
    {
        [DataMember] public string Code { get; set; }
        [DataMember] public long ExpirationTimestamp { get; set; }

        public InviteFriendPromoCode(string code, long expirationTimestamp)
        {
            Code = code;
            ExpirationTimestamp = expirationTimestamp;
        }
    }
}
