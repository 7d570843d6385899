/*
 * Reads whether the form was accepted from the success child's value, where a missing value gives
 * false, and reads the text to show from result-text.
 */
using System;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    public class SubmitFormResponse : Response
    {
        public bool Success { get; }
        public string ResultText { get; }

        public SubmitFormResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            Success = Convert.ToBoolean(root.GetAttributeValueTag("success"));
            ResultText = root.GetCData("result-text");
        }
    }
}
