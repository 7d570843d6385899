/*
 * Smart-ping request; adds no body fields, keeping Request's Generate.
 */
namespace BackendLibrary.Backend.Network.Requests
{
    public class SmartPingRequest : Request
    {
        public SmartPingRequest() : base("smart-ping")
        {
        }
    }
}
