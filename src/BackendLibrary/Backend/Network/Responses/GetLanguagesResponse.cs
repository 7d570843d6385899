/*
 * Reads the language prompt text and one Language per language element under languages; a missing
 * wrapper gives an empty list, and a missing prompt gives null.
 */
using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.ModelFolder;

namespace BackendLibrary.Backend.Network.Responses
{
    public class GetLanguagesResponse : Response
    {
        public string TextToAskLanguage { get; }
        public List<Language> Languages { get; }

        public GetLanguagesResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            TextToAskLanguage = root.GetCData("text-to-ask-language");
            Languages = root.GetElementsList("languages", "language").Select(e => new Language(e)).ToList();
        }
    }
}
