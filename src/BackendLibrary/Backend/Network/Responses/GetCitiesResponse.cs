/*
 * Reads the city prompt text plus the city and district lists. Each list is built from its own
 * wrapper element and is empty when that wrapper is missing; a missing prompt gives null.
 */
using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.ModelFolder;

namespace BackendLibrary.Backend.Network.Responses
{
    public class GetCitiesResponse : Response
    {
        public string TextToAskCity { get; }
        public List<City> Cities { get; }
        public List<District> Districts { get; }

        public GetCitiesResponse(string xml)
        {
            var root = ResponseFactory.Root(this, xml);
            TextToAskCity = root.GetCData("text-to-ask-city");
            Cities = root.GetElementsList("cities", "city").Select(e => new City(e)).ToList();
            Districts = root.GetElementsList("districts", "district").Select(e => new District(e)).ToList();
        }
    }
}
