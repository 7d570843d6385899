/*
 * Asks for the digital code matching a QR code, sending the code as a CDATA element.
 */
namespace BackendLibrary.Backend.Network.Requests
{
    public class GetDigitalCodeForQrCodeRequest : Request
    {
        private readonly string _qrCode;

        public GetDigitalCodeForQrCodeRequest(string qrCode) : base("get-digital-code-for-qrcode")
        {
            _qrCode = qrCode;
        }

        public override void Generate()
        {
            StartRequest();
            // CDATA keeps any characters in the code intact inside the XML.
            WriteCDataElement("qr-code", _qrCode);
            EndRequest();
        }
    }
}
