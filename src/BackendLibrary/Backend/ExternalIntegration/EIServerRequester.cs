/*
 * Posts an XML request to the partner's external integration server and screens the reply before
 * callers parse it. The URL is the configured server URL plus "/1.0/" and the request type, e.g.
 * ServerUrl + "/1.0/get-bills". BlackBerry devices use their own requester.
 */
using System;
using System.Threading.Tasks;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.LogFolder;
using RestSharp;

namespace BackendLibrary.Backend.ExternalIntegration
{
    public class EIServerRequester : AbstractSimpleServerRequester
    {
        public const string ERROR = "ERROR";

        public static async Task<string> SendPostRequest(string request, string type)
        {
            string result;
            string serverUrl = Engine.Instance.Model.PartnerInfo.ExternalIntegration.ServerUrl + "/1.0";

            if (LpBackend.Instance.IsBlackBerry())
            {
                result = ServerRequesterBlackBerry.SendPOSTRequest(serverUrl + "/" + type, request);
            }
            else
            {
                result = (await DoRequestAndGetResponce(serverUrl + "/" + type, Method.POST, request,
                    50000, "EIS")) as string;
            }

            // Null or empty means no reply, and callers test for null before testing for ERROR.
            if (string.IsNullOrEmpty(result))
            {
                return null;
            }
            Engine.NetworkState = NetworkState.NormalConnection;

            // A reply counts as valid only if the type text appears anywhere in its body;
            // otherwise the ERROR marker tells callers not to parse it.
            if (!result.Contains(type))
            {
                LpLogger.LOG_E("Error type response from EIS: " + result);
                return ERROR;
            }
            return result;
        }
    }
}
