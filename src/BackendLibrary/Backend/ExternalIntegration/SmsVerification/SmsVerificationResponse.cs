using System.IO;
using System.Xml;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;
using System;


namespace BackendLibrary.Backend.ExternalIntegration.SmsVerification
{
    /// <summary>
    /// Contains the containers that represent the result of the request from the server 
    /// for the SMS-authentication confirmation.
    /// </summary>
    public class SmsVerificationResponse
    {
        /// <summary>
        /// Server answer to SMS-codes verification request.
        /// True if the SMS-code was accepted.
        /// </summary>
        public bool Accepted { get; set; }

        /// <summary>
        /// Server answer to SMS-codes verification request.
        /// Response message is empty if SMS-codes comparation was successful.
        /// In other cases there in string may be an info message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Constructor that parses the response string and fills in the fields 
        /// of data container properties.
        /// </summary>
        /// <param name="responseString">Response string from server.</param>
        public SmsVerificationResponse(string responseString)
        {
            var reader = new StringReader(responseString);
            // DTDs are ignored and no resolver is set, so the response cannot pull in external
            // entities.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null, IgnoreWhitespace = true };
            var xml = XDocument.Load(XmlReader.Create(reader, settings));
            var mainRoot = xml.Root;
            // Convert.ToBoolean accepts only "True" or "False" in any letter case (null gives
            // false); any other text throws FormatException.
            Accepted = Convert.ToBoolean(mainRoot.GetAttributeValueTag("accepted"));
            // A missing message element becomes an empty string rather than null, so callers can
            // use it directly.
            Message = (mainRoot.Contains("message")) ? mainRoot.GetCData("message") : "";
        }
    }
}
