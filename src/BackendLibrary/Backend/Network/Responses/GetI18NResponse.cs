/*
 * Wraps the texts child of the reply in a ServerTexts object; the child is passed as found, so it
 * is null if absent.
 */
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Utils.i18n;

namespace BackendLibrary.Backend.Network.Responses
{
    public class GetI18NResponse : Response
    {
        public ServerTexts ServerTexts { get; }

        public GetI18NResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            ServerTexts = new ServerTexts(root.Element("texts"));
        }
    }
}
