/*
 * A loyalty card kind that adds nothing to LoyaltyCard; the base constructor parses all its
 * fields.
 */
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards
{
    [DataContract]
    public class BonusCard : LoyaltyCard
    {
        public BonusCard(XElement e) : base(e)
        {
        }
    }
}
