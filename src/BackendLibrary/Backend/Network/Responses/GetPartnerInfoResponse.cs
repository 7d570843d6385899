/*
 * Builds PartnerInfo from the partner-info child; Element returns null when that child is missing,
 * and that null is passed on unchanged.
 */
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.ModelFolder;

namespace BackendLibrary.Backend.Network.Responses
{
    public class GetPartnerInfoResponse : Response
    {
        public PartnerInfo PartnerInfo { get; }

        public GetPartnerInfoResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            PartnerInfo = new PartnerInfo(root.Element("partner-info"));
        }
    }
}
