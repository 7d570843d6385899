/*
 * A card kind with no fields of its own; AbstractCard parses all of it.
 */
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class FollowGroupVkontakteCard : AbstractCard
    {
        public FollowGroupVkontakteCard(XElement e) : base(e)
        {
        }
    }
}
