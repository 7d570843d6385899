/*
 * Writes the send-user-data request body: the answers in Model.PartnerInfo.Questions, between
 * StartRequest and EndRequest.
 */
namespace BackendLibrary.Backend.Network.Requests
{
    public class SendUserDataRequest : Request
    {
        public SendUserDataRequest() : base("send-user-data")
        {
        }

        public override void Generate()
        {
            StartRequest();
            WriteAnswers(Model.PartnerInfo.Questions);
            EndRequest();
        }
    }
}
