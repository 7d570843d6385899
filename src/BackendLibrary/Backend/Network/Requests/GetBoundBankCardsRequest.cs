/*
 * A request of this type with only the header attributes.
 */
namespace BackendLibrary.Backend.Network.Requests
{
    public class GetBoundBankCardsRequest : Request
    {
        public GetBoundBankCardsRequest() : base("get-bound-bank-cards")
        {
        }
    }
}
