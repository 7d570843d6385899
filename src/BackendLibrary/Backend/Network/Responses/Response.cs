/*
 * Base for parsed server responses; holds only a protocol version.
 */
namespace BackendLibrary.Backend.Network.Responses
{
    public abstract class Response
    {
        public string ProtocolVersion { get; set; }
    }
}
