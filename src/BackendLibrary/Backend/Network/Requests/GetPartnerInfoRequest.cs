/*
 * Asks for partner info, adding the model's public id to the request header.
 */
namespace BackendLibrary.Backend.Network.Requests
{
    public class GetPartnerInfoRequest : Request
    {
        public GetPartnerInfoRequest() : base("get-partner-info")
        {
        }

        public override void Generate()
        {
            StartRequest();
            WriteAttribute("public-id", Model.PublicId);
            EndRequest();
        }
    }
}
