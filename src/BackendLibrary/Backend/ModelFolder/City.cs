/*
 * Builds a city from an XML element: a numeric id attribute and a CDATA name.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ModelFolder
{
    [DataContract]
    public class City
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string Name { get; set; }

        public City(XElement e)
        {
            // Convert.ToInt32 turns a null string into 0 and throws FormatException on non-numeric
            // text.
            Id = Convert.ToInt32(e.GetAttributeValue("id"));
            Name = e.GetCData("name");
        }
    }
}
