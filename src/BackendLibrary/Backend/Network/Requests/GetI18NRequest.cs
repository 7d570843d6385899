/*
 * Asks for texts, sending the selected language and the texts version held in the Model.
 */
namespace BackendLibrary.Backend.Network.Requests
{
    public class GetI18NRequest : Request
    {
        public GetI18NRequest() : base("get-i18n")
        {
        }

        public override void Generate()
        {
            StartRequest();
            WriteAttribute("language-id", Model.SelectedLanguageId);
            // TextsVersion is sent so the server knows which version of the texts the client
            // holds.
            WriteAttribute("texts-version", Model.TextsVersion);
            EndRequest();
        }
    }
}
