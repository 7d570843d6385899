/*
 * Reads the value attribute of the code child into Code; a missing child leaves Code null.
 */
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    public class GetDigitalCodeForQrCodeResponse : Response
    {
        public string Code { get; }

        public GetDigitalCodeForQrCodeResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            Code = root.GetAttributeValueTag("code");
        }
    }
}
