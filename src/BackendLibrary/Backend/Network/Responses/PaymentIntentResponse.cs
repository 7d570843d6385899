/*
 * Reads a payment result from the status child. Approved is true only when its value attribute is
 * exactly approved; its error-type attribute and the message text explain a refusal.
 */
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    public class PaymentIntentResponse : Response
    {
        public bool Approved { get; }
        public string ErrorType { get; }
        public string Message { get; }

        public PaymentIntentResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            Approved = root.GetAttributeValueTag("status") == "approved";
            ErrorType = root.Element("status").GetAttributeValue("error-type");
            Message = root.GetCData("message");
        }
    }
}
