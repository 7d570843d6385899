/*
 * Builds a district from XML: its id, the id of the city it belongs to and its name.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class District
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public int CityId { get; set; }
        [DataMember] public string Name { get; set; }

        public District(XElement e)
        {
            Id = Convert.ToInt32(e.GetAttributeValue("id"));
            // Links the district to a City through City.Id; a missing value converts to 0.
            CityId = Convert.ToInt32(e.GetAttributeValue("city-id"));
            Name = e.GetCData("name");
        }
    }
}
