/*
 * Exception that keeps the parsed Response it was raised for, with no message set.
 */
using BackendLibrary.Backend.Network.Responses;

namespace BackendLibrary.Backend.Exceptions
{
    public class LpUnexpectedResponseException : System.Exception
    {
        public LpUnexpectedResponseException(Response response)
        {
            Response = response;
        }

        public Response Response { get; }
    }
}
