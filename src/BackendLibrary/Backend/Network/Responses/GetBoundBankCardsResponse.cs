/*
 * Builds one BankCard per bank-card element under bank-cards; when that list is absent, BankCards
 * is an empty list, never null.
 */
using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.PaymentProcessing.Internal;

namespace BackendLibrary.Backend.Network.Responses
{
    public class GetBoundBankCardsResponse : Response
    {
        public List<BankCard> BankCards { get; }

        public GetBoundBankCardsResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            BankCards = root.GetElementsList("bank-cards", "bank-card").Select(e => new BankCard(e)).ToList();
        }
    }
}
