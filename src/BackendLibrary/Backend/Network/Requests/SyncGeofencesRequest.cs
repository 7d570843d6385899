/*
 * Writes a sync-geofences request whose only field is the version attribute, taken from
 * Model.GeofenceVersion.
 */
namespace BackendLibrary.Backend.Network.Requests
{
    public class SyncGeofencesRequest : Request
    {
        public SyncGeofencesRequest() : base("sync-geofences")
        {
        }

        public override void Generate()
        {
            StartRequest();
            WriteAttribute("version", Model.GeofenceVersion);
            EndRequest();
        }
    }
}
