/*
 * Sends backend requests over RestSharp with a 30-second default timeout through the base
 * DoRequestAndGetResponce, whose object result callers sort by type. POST text answers are parsed
 * into a Response, and GET answers are taken as bytes.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using RestSharp;
using BackendLibrary.Backend.Exceptions;
using BackendLibrary.Backend.Network.Responses;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.Utils;

namespace BackendLibrary.Backend.EngineFolder.Network
{
    public class ServerRequester : AbstractSimpleServerRequester
    {
        private const int TimeoutMs = 30000;

        // Throws unless completed, so timeouts and refusals end as null.
        public static async Task<IRestResponse> LpExecuteTaskAsyncMethod(IRestClient client, IRestRequest request)
        {
            IRestResponse response = await client.ExecuteTaskAsync(request);
            if (response.ResponseStatus != ResponseStatus.Completed)
            {
                throw new Exception(response.ResponseStatus.ToString(), response.ErrorException);
            }
            return response;
        }

        public static async Task<Response> SendPostRequest(string request, string type, string taskName,
            int retryCount = 1, string serverUrl = null)
        {
            string url = (serverUrl ?? LpBackend.Instance.ServerUrl) + "/" + type;
            // An attempt that returns neither a string nor a status code is retried; after
            // retryCount attempts the method returns null. The default of 1 gives one attempt, and
            // 0 or less returns null at once.
            for (int i = 0; i < retryCount; i++)
            {
                object answer = await DoRequestAndGetResponce(url, Method.POST, request, TimeoutMs, taskName);
                if (answer is string)
                {
                    // A text answer proves connectivity, so the shared NetworkState is set before
                    // parsing.
                    Engine.NetworkState = NetworkState.NormalConnection;
                    return ResponseFactory.Parse((string)answer);
                }
                if (answer is HttpStatusCode)
                {
                    // A status code is not retried; it ends the call with an exception.
                    throw new LpErrorResponseStatusException();
                }
            }
            return null;
        }

        public static async Task<byte[]> SendGetRequest(string request, string url, string taskName, int timeoutMs)
        {
            // The request is encrypted, then URL-escaped into the request query parameter. An
            // answer that isn't a byte array gives null.
            return await DoRequestAndGetResponce(url + "?request=" + Uri.EscapeDataString(Crypto.Encrypt(request)),
                Method.GET, null, timeoutMs, taskName) as byte[];
        }

        public static async Task<byte[]> SendGetForOtherSite(string url, int timeoutMs)
        {
            return await DoRequestAndGetResponce(url, Method.GET, null, timeoutMs, url) as byte[];
        }
    }
}
