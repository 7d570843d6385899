using System.Runtime.Serialization;
using System.Xml.Linq;

namespace BackendLibrary.Backend.ModelFolder.Cards
{
    /// <summary>
    /// A plain card (kinds "card", "show-menu", "split-order" and unknown ones).
    /// </summary>
    [DataContract]
    public class Card : AbstractCard
    {
        public Card(XElement e) : base(e)
        {
        }
    }
}
