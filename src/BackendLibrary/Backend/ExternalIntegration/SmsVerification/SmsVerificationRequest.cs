using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.Network;
using BackendLibrary.Backend.Network.Requests;

namespace BackendLibrary.Backend.ExternalIntegration.SmsVerification
{
    /// <summary>
    /// Contains all the information for SMS-codes verification request.
    /// </summary>
    internal class SmsVerificationRequest : Request
    {
        /// <summary>
        /// Client private phone. You must remember the lifetime of this constant! 
        /// This is the last possibility to get you private number.
        /// </summary>
        private readonly string _phone;

        /// <summary>
        /// SMS-code was sended to client's phone. Client entered it in SMS-code window.
        /// </summary>
        private readonly string _smsCode;

        /// <summary>
        /// Constructor for specification a concrete SMS-codes verification request.
        /// This request needed to verify the client's phone. Service provides only
        /// valid SMS-codes to the requested phone.
        /// </summary>
        /// <param name="phone">Client private phone.</param>
        /// <param name="smsCode">SMS-code was sended to client's phone. Client entered it in SMS-code window.</param>
        public SmsVerificationRequest(string phone, string smsCode) : base("sms-verification")
        {
            // Neither value is checked here; a null phone or code reaches the XML writer
            // unchanged.
            _phone = phone;
            _smsCode = smsCode;
        }

        /// <summary>
        /// Special method creates a request string as raw XML.
        /// </summary>
        public override void Generate()
        {
            StartRequest();

            // The public id goes on the request element as an attribute, so it must be written
            // before any child element is started; writing it after the phone element would raise
            // an XML writer error.
            Writer.WriteAttributeString("public-id", Engine.Instance.Model.PublicId.ToString());
            Writer.WriteStartElement("phone");
            // The phone is wrapped in CDATA so characters such as '+' or '<' need no escaping.
            Writer.WriteCData(_phone);
            Writer.WriteEndElement();
            Writer.WriteStartElement("sms-code");
            // The code is sent as an attribute rather than as text, and the writer escapes it.
            Writer.WriteAttributeString("value" , _smsCode);
            Writer.WriteEndElement();

            // EndRequest closes what StartRequest opened; both must wrap every element written
            // here.
            EndRequest();
        }
    }
}
