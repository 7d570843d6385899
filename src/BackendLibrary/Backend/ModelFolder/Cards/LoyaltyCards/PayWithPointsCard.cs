/*
 * A loyalty card kind that only passes its XML element to the LoyaltyCard constructor.
 */
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards
{
    [DataContract]
    public class PayWithPointsCard : LoyaltyCard
    {
        public PayWithPointsCard(XElement e) : base(e)
        {
        }
    }
}
