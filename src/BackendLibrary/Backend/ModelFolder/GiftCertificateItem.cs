/*
 * Parses one gift certificate option from XML: id, CDATA name and price.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class GiftCertificateItem
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public decimal Price { get; set; }

        public GiftCertificateItem(XElement e)
        {
            Id = Convert.ToInt32(e.GetAttributeValue("id"));
            Name = e.GetCData("name");
            // Parsed with the invariant culture, so "199.90" becomes 199.90m whatever the device
            // locale.
            Price = Convert.ToDecimal(e.GetAttributeValue("price"), CultureInfo.InvariantCulture);
        }
    }
}
