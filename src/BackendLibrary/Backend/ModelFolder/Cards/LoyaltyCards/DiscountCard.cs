/*
 * A loyalty card kind with no fields of its own; the LoyaltyCard constructor does all the parsing.
 */
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards
{
    [DataContract]
    public class DiscountCard : LoyaltyCard
    {
        public DiscountCard(XElement e) : base(e)
        {
        }
    }
}
