/*
 * Kinds of hint; only the digital QR code button exists.
 */
namespace BackendLibrary.Backend.Utils.Messages
{
    public enum HintType
    {
        DigitalQrCodeButton
    }
}
