/*
 * Writes a submit-form request for one FormCard: its Id as card-id, then the answers to its
 * Questions, both read when Generate runs.
 */
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;

namespace BackendLibrary.Backend.Network.Requests
{
    public class SubmitFormRequest : Request
    {
        private readonly FormCard _card;

        public SubmitFormRequest(FormCard card) : base("submit-form")
        {
            _card = card;
        }

        public override void Generate()
        {
            StartRequest();
            WriteAttribute("card-id", _card.Id);
            WriteAnswers(_card.Questions);
            EndRequest();
        }
    }
}
