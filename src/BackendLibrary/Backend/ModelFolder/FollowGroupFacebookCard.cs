/*
 * A card kind with no fields of its own; AbstractCard parses all of it.
 */
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class FollowGroupFacebookCard : AbstractCard
    {
        public FollowGroupFacebookCard(XElement e) : base(e)
        {
        }
    }
}
