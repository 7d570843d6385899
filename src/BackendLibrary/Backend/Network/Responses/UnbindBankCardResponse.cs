/*
 * Converts the result child's value to a bool; a missing value gives false, which the unbind task
 * treats as a failure.
 */
using System;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    public class UnbindBankCardResponse : Response
    {
        public bool Result { get; }

        public UnbindBankCardResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            Result = Convert.ToBoolean(root.GetAttributeValueTag("result"));
        }
    }
}
