/*
 * Writes a sync-gift-certificates request whose only field is the version attribute, taken from
 * Model.GiftCertificateVersion.
 */
namespace BackendLibrary.Backend.Network.Requests
{
    public class SyncGiftCertificatesRequest : Request
    {
        public SyncGiftCertificatesRequest() : base("sync-gift-certificates")
        {
        }

        public override void Generate()
        {
            StartRequest();
            WriteAttribute("version", Model.GiftCertificateVersion);
            EndRequest();
        }
    }
}
