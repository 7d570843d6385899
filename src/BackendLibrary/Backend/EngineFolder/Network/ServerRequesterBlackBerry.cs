/*
 * Sends a blocking POST with a 50-second timeout and returns the text answer, or null for any
 * other result.
 */
using RestSharp;

namespace BackendLibrary.Backend.EngineFolder.Network
{
    public static class ServerRequesterBlackBerry
    {
        public static string SendPOSTRequest(string url, string body)
        {
            return ServerRequester.DoRequestAndGetResponce(url, Method.POST, body, 50000, "BlackBerry").Result as string;
        }
    }
}
