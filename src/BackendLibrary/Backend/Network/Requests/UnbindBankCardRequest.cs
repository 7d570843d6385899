/*
 * Writes an unbind-bank-card request whose bank-card-id attribute is the card id given to the
 * constructor.
 */
namespace BackendLibrary.Backend.Network.Requests
{
    public class UnbindBankCardRequest : Request
    {
        private readonly int _bankCardId;

        public UnbindBankCardRequest(int bankCardId) : base("unbind-bank-card")
        {
            _bankCardId = bankCardId;
        }

        public override void Generate()
        {
            StartRequest();
            WriteAttribute("bank-card-id", _bankCardId);
            EndRequest();
        }
    }
}
