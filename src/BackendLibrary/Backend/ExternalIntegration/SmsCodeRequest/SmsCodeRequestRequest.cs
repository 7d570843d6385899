/*
 * Builds the sms-code-request XML request for a phone number and parses the reply into a result
 * flag and an optional message. The public-id attribute is written on the request root before the
 * phone CDATA element, since the attribute has to come before any child content.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BackendLibrary.Backend.Network;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.ExternalIntegration.SmsCodeRequest
{
    class SmsCodeRequestRequest : Request
    {
        private readonly string _phone;

        public SmsCodeRequestRequest(string phone) : base("sms-code-request")
        {
            _phone = phone;
        }

        public override void Generate()
        {
            StartRequest();
            Writer.WriteAttributeString("public-id", EngineFolder.Engine.Instance.Model.PublicId.ToString());
            Writer.WriteStartElement("phone");
            Writer.WriteCData(_phone);
            Writer.WriteEndElement();
            EndRequest();
        }
    }

    public class SmsCodeRequestResponse
    {
        public bool Result { get; set; }
        public string Message { get; set; }

        public SmsCodeRequestResponse(string responseString)
        {
            XElement xElementResult = XDocument.Load(new StringReader(responseString)).Root;

            // Convert.ToBoolean throws FormatException unless the text is true or false, in any
            // letter case.
            Result = Convert.ToBoolean(xElementResult.GetAttributeValueTag("result"));
            // An absent message element yields an empty string rather than null.
            Message = xElementResult.Contains("message") ? xElementResult.GetCData( "message") : "";
        }
    }
}
