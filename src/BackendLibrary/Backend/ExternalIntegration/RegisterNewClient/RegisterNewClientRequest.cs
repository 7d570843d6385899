/*
 * Builds the register-new-client XML request and parses its reply. Generate writes a public-id
 * attribute and then phone, name and surname as CDATA elements, between StartRequest and
 * EndRequest. RegisterNewClientResponse reads the accepted flag and an optional message from the
 * reply's root element.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BackendLibrary.Backend.Network;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ExternalIntegration.RegisterNewClient
{
    public class RegisterNewClientRequest : Request
    {
        private readonly string _phone;
        private readonly string _name;
        private readonly string _surname;

        public RegisterNewClientRequest(string phone, string name, string surname) : base("register-new-client")
        {
            _phone = phone;
            _name = name;
            _surname = surname;
        }

        public override void Generate()
        {
            StartRequest();
            // The attribute belongs to the element opened by StartRequest, so it has to be written
            // before the first child element.
            Writer.WriteAttributeString("public-id", EngineFolder.Engine.Instance.Model.PublicId.ToString());
            Writer.WriteStartElement("phone");
            Writer.WriteCData(_phone);
            Writer.WriteEndElement();
            Writer.WriteStartElement("name");
            Writer.WriteCData(_name);
            Writer.WriteEndElement();
            Writer.WriteStartElement("surname");
            Writer.WriteCData(_surname);
            Writer.WriteEndElement();
            EndRequest();
        }
    }

    public class RegisterNewClientResponse
    {
        public bool Accepted { get; set; }
        public string Message { get; set; }

        public RegisterNewClientResponse(string responseString)
        {
            XElement xElementResult = XDocument.Load(new StringReader(responseString)).Root;

            // Convert.ToBoolean accepts true or false in any letter case and throws
            // FormatException on other text; that exception reaches the calling task.
            Accepted = Convert.ToBoolean(xElementResult.GetAttributeValueTag("accepted"));
            // A missing message element gives an empty string, never null.
            Message = xElementResult.Contains("message") ? xElementResult.GetCData( "message") : "";
        }
    }
}
