// LpServer, stand-in for the partner's servers: one request with its partner, client and language.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace LpServer
{
    public class Call
    {
        public static readonly HashSet<string> Loyalty = new HashSet<string> { "bonus-card", "discount-card", "pay-with-points-card" };

        public readonly XElement Req, Partner, Language;
        public readonly Client Client;
        public readonly string Base, Pid;

        // A request without partner-id (geofence-triggered) needs a known client.
        public Call(XElement req, string baseUrl)
        {
            Req = req;
            Base = baseUrl;
            string cid = A("client-id") ?? "", language = A("language-id"), city = A("city-id");
            Store.Clients.TryGetValue(cid, out Client);
            Pid = A("partner-id") ?? Client?.PartnerId;
            if (cid == "" || Pid == null)
                throw new ApiError("unknown-client", cid);
            Partner = Store.Data.Elements("partner").FirstOrDefault(p => p.Id() == Pid)
                ?? throw new ApiError("unknown-partner", Pid);
            Client = Client ?? (Store.Clients[cid] = new Client { Id = cid });
            Client.PartnerId = Pid;
            Client.PublicId = A("public-id") ?? Client.PublicId;
            List<XElement> languages = Store.Data.Element("languages").Elements().ToList();
            if (language != null && language != "0")
                Client.LanguageId = languages.Any(l => l.Id() == language) ? language
                    : throw new ApiError("unknown-language", language);
            Language = languages.FirstOrDefault(l => l.Id() == Client.LanguageId) ?? languages[0];
            if (city != null)
                Client.CityId = city == "0" || Place(city) != null ? city : throw new ApiError("unknown-city", city);
        }

        public string A(string name) => Req.GetAttributeValue(name);

        public string L(XElement e) => (string)e.Attribute(Language.Attribute("code").Value) ?? (string)e.Attribute("en");

        private XElement Place(string id) => Partner.Element("cities").Descendants().FirstOrDefault(x => x.Id() == id);

        public XElement Card(string id) => Partner.Descendants("card").FirstOrDefault(x => x.Id() == id);

        public string Qr(XElement card) => Pid + "-" + card.Id() + "-" + Client.Id;

        // The client's copy of a data element: other cities' cards and server-only attributes dropped, urls made
        // absolute, periods (days from now) made timestamps, defaults (priority = position), QR strings, CDATA texts.
        public XElement Render(XElement e)
        {
            if (e == null)
                return null;
            XElement r = new XElement(e), place = Place(Client.CityId ?? "");
            string city = place?.Name == "district" ? place.Parent.Id() : Client.CityId;
            r.Descendants().Where(x => x.Attribute("city") != null && x.Attribute("city").Value != city).Remove();
            foreach (XElement x in r.DescendantsAndSelf().ToList())
            {
                x.Attributes().Where(a => a.Name == "city" || a.Name == "ok" || a.Name == "fail").Remove();
                XAttribute url = x.Attribute("url");
                if (url != null && url.Value.StartsWith("/"))
                    url.Value = Base + url.Value;
                if (x.Name == "period")
                    foreach (XAttribute a in x.Attributes())
                        a.Value = (Xml.Now + long.Parse(a.Value) * 86400000).ToString();
                if (x.Name == "card" || x.Name == "section" || x.Name == "category")
                {
                    x.SetAttributeValue("priority", (string)x.Attribute("priority") ?? (x.ElementsBeforeSelf().Count() + 1).ToString());
                    x.SetAttributeValue("version", (string)x.Attribute("version") ?? "1");
                }
                if (x.Name == "card")
                {
                    x.SetAttributeValue("view", (string)x.Attribute("view") ?? "simple");
                    x.SetAttributeValue("bills", (string)x.Attribute("bills") ?? "false");
                    if (Loyalty.Contains(x.Attribute("kind").Value))
                        x.Add(Xml.T("qr-code", Qr(x)));
                }
                foreach (XText t in x.Nodes().OfType<XText>().ToList())
                    t.ReplaceWith(new XCData(t.Value));
            }
            return r;
        }
    }
}
