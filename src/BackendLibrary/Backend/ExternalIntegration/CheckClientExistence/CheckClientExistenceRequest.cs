/*
 * Builds a check-client-existence request. Generate writes the model's public id as an attribute
 * and the phone as CDATA between StartRequest and EndRequest.
 */
using BackendLibrary.Backend.Network.Requests;

namespace BackendLibrary.Backend.ExternalIntegration.CheckClientExistence
{
    class CheckClientExistenceRequest : Request
    {
        private readonly string _phone;

        public CheckClientExistenceRequest(string phone) : base("check-client-existence")
        {
            _phone = phone;
        }

        public override void Generate()
        {
            StartRequest();
            WriteAttribute("public-id", Model.PublicId);
            WriteCDataElement("phone", _phone);
            EndRequest();
        }
    }
}
