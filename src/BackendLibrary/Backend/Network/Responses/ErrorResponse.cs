/*
 * Server error reply: the error type and request type come from root attributes and the text from
 * the message child; each is null when absent.
 */
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    public class ErrorResponse : Response
    {
        public string ErrorType { get; set; }
        public string RequestType { get; }
        public string Message { get; }

        public ErrorResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            ErrorType = root.GetAttributeValue("error-type");
            RequestType = root.GetAttributeValue("request-type");
            Message = root.GetCData("message");
        }
    }
}
