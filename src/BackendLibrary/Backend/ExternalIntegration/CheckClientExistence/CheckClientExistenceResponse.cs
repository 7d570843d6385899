/*
 * Parses the answer's root element and reads its found attribute as a boolean. A null value
 * converts to false.
 */
using System;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ExternalIntegration.CheckClientExistence
{
    public class CheckClientExistenceResponse
    {
        public bool Found { get; }

        public CheckClientExistenceResponse(string responseString)
        {
            Found = Convert.ToBoolean(XElement.Parse(responseString).GetAttributeValueTag("found"));
        }
    }
}
