using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Geofencing
{
    /// <summary>
    /// The zones with the client and server they belong to, cached so a geofence event can be
    /// sent from a cold process.
    /// </summary>
    [DataContract]
    public class GeofencingModule
    {
        [DataMember] public long Version { get; set; }
        [DataMember] public string ClientId { get; set; }
        [DataMember] public string SavedServerUrl { get; set; }
        [DataMember] public long DisableTimestamp { get; set; }
        [DataMember] public List<GeofenceZone> GeofenceZones { get; set; }

        public GeofencingModule(long version)
        {
            Version = version;
        }

        public bool AreGeofencesEnabled() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() >= DisableTimestamp;
    }
}
