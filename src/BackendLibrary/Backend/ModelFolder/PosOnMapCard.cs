using System.Runtime.Serialization;
using System.Xml.Linq;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class PosOnMapCard : AbstractCard
    {
        /// <summary>
        /// No own fields; everything comes from the AbstractCard constructor.
        /// </summary>
        public PosOnMapCard(XElement e) : base(e)
        {
        }
    }
}
