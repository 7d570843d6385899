/*
 * Downloads geofence zones from the "sync-geofences" endpoint, rebuilds the engine's geofencing
 * module from them, caches it and tells the frontend to refresh its zones. An empty request or a
 * response of the wrong type throws. A missing response only logs a warning and returns, leaving
 * the existing module in place.
 */
using System;

using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ModelFolder.Geofencing;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.CacheFolder;
using BackendLibrary.LogFolder;
using BackendLibrary.Backend.Exceptions;

namespace BackendLibrary.Backend.TasksFolder
{
    public class SyncGeofencesTask : Task
    {
        public SyncGeofencesTask()
            : base("SyncGeofencesTask", false)
        { }

        public override void ExecuteTask()
        {
            var request = new SyncGeofencesRequest();
            string post = request.GenerateRequestAndCatchExceptions();
            if (string.IsNullOrWhiteSpace(post)) {
                throw new LpEmptyRequestException();
            }
            Response response = ServerRequester.SendPostRequest(post, "sync-geofences", ToString()).Result;
            if (response == null) {
                LpLogger.LOG_W("Cant get geofences because of problems with internet");
                return;
            }
            if (!(response is SyncGeofencesResponse)) {
                throw new LpUnexpectedResponseException(response);
            }
            // A fresh module replaces the old one. Its zones, client id and server URL are filled
            // in before GeofencingCache.Save so the saved copy is complete, and the frontend is
            // notified last.
            Engine.GeofencingModule = new GeofencingModule((response as SyncGeofencesResponse).Version);
            Engine.Instance.Model.GeofenceVersion = (response as SyncGeofencesResponse).Version;
            Engine.GeofencingModule.GeofenceZones = (response as SyncGeofencesResponse).GeofenceZones;
            LpLogger.LOG_W("Geozones were updated. Count: " + Engine.GeofencingModule.GeofenceZones.Count);
            Engine.GeofencingModule.ClientId = Engine.Instance.Model.ClientId;
            Engine.GeofencingModule.SavedServerUrl = LpBackend.Instance.ServerUrl;
            GeofencingCache.Save(Engine.GeofencingModule);
            LpBackend.Instance.Frontend.UpdateGeofenceZones();
        }
    }
}
