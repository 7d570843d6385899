/*
 * Parses one circular geofence zone from XML: an id, a centre point and a radius.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ModelFolder.Geofencing
{
    [DataContract]
    public class GeofenceZone
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public double Latitude { get; set; }
        [DataMember] public double Longitude { get; set; }
        [DataMember] public double Radius { get; set; }

        public GeofenceZone(XElement e)
        {
            Id = Convert.ToInt32(e.GetAttributeValue("id"));
            // The invariant culture makes "55.75" parse with a dot on any device locale, where a
            // comma-decimal culture would otherwise misread or reject it.
            Latitude = Convert.ToDouble(e.GetAttributeValue("latitude"), CultureInfo.InvariantCulture);
            Longitude = Convert.ToDouble(e.GetAttributeValue("longitude"), CultureInfo.InvariantCulture);
            // Radius is parsed the same way as the coordinates; this class does no range check on
            // it.
            Radius = Convert.ToDouble(e.GetAttributeValue("radius"), CultureInfo.InvariantCulture);
        }
    }
}
