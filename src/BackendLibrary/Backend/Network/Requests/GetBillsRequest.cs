/*
 * Builds the get-bills request as a root carrying only public-id and card-id attributes, e.g.
 * card-id="42" for id 42.
 */
namespace BackendLibrary.Backend.Network.Requests
{
    public class GetBillsRequest : Request
    {
        private readonly int _id;

        public GetBillsRequest(int id) : base("get-bills")
        {
            _id = id;
        }

        public override void Generate()
        {
            StartRequest();
            Writer.WriteAttributeString("public-id", EngineFolder.Engine.Instance.Model.PublicId.ToString());
            Writer.WriteAttributeString("card-id", _id.ToString());
            EndRequest();
        }
    }
}
