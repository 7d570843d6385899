/*
 * Reports entry into a geofence zone to the server and applies any server instruction to pause
 * geofencing. ExecuteTask only starts the async DoGeofenceActions, which hands control back at its
 * first await. As a result, ExecuteTask returns before the network call finishes. Exceptions from
 * the whole sequence are caught inside, logged and reported as a failure analytics event.
 */
using System;
using System.Threading.Tasks;
using System.Xml.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.CacheFolder;
using BackendLibrary.LogFolder;
using RestSharp;

namespace BackendLibrary.Backend.TasksFolder
{
	public class GeofenceTriggeredTask : Task
	{
		private readonly string _geofenceZoneId;

		public GeofenceTriggeredTask(string geofenceZoneId) : base(nameof(GeofenceTriggeredTask))
		{
			_geofenceZoneId = geofenceZoneId;
		}

		public override void ExecuteTask()
		{
			DoGeofenceActions();
		}

		public async void DoGeofenceActions()
		{
			try
			{
				// The geofencing module is loaded from the cache when needed. If the cache has
				// none either, nothing is sent and no analytics event is raised.
				if (Engine.GeofencingModule == null)
				{
					Engine.GeofencingModule = GeofencingCache.Load();
				}

				if (Engine.GeofencingModule == null)
				{
					return;
				}

				if (!Engine.GeofencingModule.AreGeofencesEnabled())
				{
					LpLogger.LOG_I("Cant send geofence to server because of disable flag. GeozoneId: " + _geofenceZoneId);
					return;
				}

				string url = Engine.GeofencingModule.SavedServerUrl;
				string type = "geofence-triggered";
				string clientId = Engine.GeofencingModule.ClientId;
				long currentClientTimestamp = LpDateTime.DateTimeTotalMillis(LpDateTime.Now);

				string requestBody = string.Format(
					"<request protocol-version=\"9\" type=\"{0}\" client-id=\"{1}\" current-client-timestamp=\"{2}\" geofence-id=\"{3}\"/>",
					type,
					clientId,
					currentClientTimestamp,
					_geofenceZoneId
				);

				// The reply is taken as raw text. An empty or whitespace reply skips both the
				// disable handling and the success event.
				string responseString = await ServerRequester.DoRequestAndGetResponce(url + "/" + type, Method.POST, requestBody, 50000, ToString()) as string;

				if (!string.IsNullOrWhiteSpace(responseString))
				{
					XDocument document = XDocument.Load(new System.IO.StringReader(responseString));

					// When the server includes disable-geofencing, its until-timestamp is stored
					// on the module and the module is saved back to the cache. A missing or
					// non-numeric attribute throws and ends in the catch below.
					if (document.Root != null && document.Root.Contains("disable-geofencing"))
					{
						long geofenceDisableTimestamp = Convert.ToInt64(document.Root.Element("disable-geofencing").Attribute("until-timestamp").Value);
						Engine.GeofencingModule.DisableTimestamp = geofenceDisableTimestamp;

						GeofencingCache.Save(Engine.GeofencingModule);
					}

					LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("GEOFENCING", "SEND_ZONE_SUCCESS", _geofenceZoneId, 0);
				}
			}
			catch (Exception ex)
			{
				LpLogger.LOG_E("We were in geozone: " + _geofenceZoneId + " but we cant do our functions", ex);
				LpBackend.Instance.Frontend.GetLpGoogleAnalyticsTracker().SendEvent("GEOFENCING", "SEND_ZONE_FAIL", _geofenceZoneId, 0);
			}
		}
	}
}
