/*
 * Reads the count from the received child's value attribute; a missing value converts to 0.
 */
using System;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    public class LogResponse : Response
    {
        public int Received { get; }

        public LogResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            Received = Convert.ToInt32(root.GetAttributeValueTag("received"));
        }
    }
}
