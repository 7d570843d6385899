/*
 * Reads the value attribute of the token child into Token, which stays null if the child is
 * missing.
 */
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    public class GetBest2PayTokenResponse : Response
    {
        public string Token { get; }

        public GetBest2PayTokenResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            Token = root.GetAttributeValueTag("token");
        }
    }
}
