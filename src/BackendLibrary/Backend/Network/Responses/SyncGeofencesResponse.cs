/*
 * Reads the new geofence version from the version child's value, 0 when missing. It also builds
 * one GeofenceZone per geofence-zone element under geofence-zones, or an empty list when that
 * wrapper is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.ModelFolder.Geofencing;

namespace BackendLibrary.Backend.Network.Responses
{
    public class SyncGeofencesResponse : Response
    {
        public long Version { get; }
        public List<GeofenceZone> GeofenceZones { get; }

        public SyncGeofencesResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            Version = Convert.ToInt64(root.GetAttributeValueTag("version"));
            GeofenceZones = root.GetElementsList("geofence-zones", "geofence-zone").Select(e => new GeofenceZone(e)).ToList();
        }
    }
}
