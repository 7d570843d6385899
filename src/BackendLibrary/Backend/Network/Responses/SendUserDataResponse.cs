/*
 * Converts the result child's value to a bool; a missing value gives false, and any text other
 * than true or false throws FormatException.
 */
using System;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    public class SendUserDataResponse : Response
    {
        public bool Result { get; }

        public SendUserDataResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            Result = Convert.ToBoolean(root.GetAttributeValueTag("result"));
        }
    }
}
