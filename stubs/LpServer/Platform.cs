// LpServer, stand-in for the partner's servers: requests of the platform server, the user-data server and the gateway.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace LpServer
{
    public static class Platform
    {
        public static object GetPartnerInfo(Call c)
        {
            XElement info = c.Render(c.Partner.Element("info"));
            info.Name = "partner-info";
            info.SetAttributeValue("id", c.Pid);
            info.Add(Xml.V("user-data-server-address", c.Base + "/user-data"));
            foreach (XElement q in info.Element("questions").Elements())
                q.Add(Xml.T("answer", c.Client.UserData.GetValueOrDefault(q.Id())));
            XElement ei = info.Element("external-integration");
            ei?.SetAttributeValue("server-url", c.Base + "/eis");
            ei?.Element("external-registration-settings").AddFirst(Xml.V("user-authorized", Store.Authorized.ContainsKey(c.Pid + "/" + c.A("public-id"))));
            return info;
        }

        public static object GetLanguages(Call c)
        {
            XElement l = Store.Data.Element("languages");
            return new object[] { Xml.T("text-to-ask-language", l.Attribute("ask").Value), new XElement("languages",
                l.Elements().Select(x => new XElement("language", x.Attribute("id"), x.Attribute("code"), Xml.T("name", x.Attribute("name").Value)))) };
        }

        public static object GetCities(Call c)
        {
            XElement cities = c.Partner.Element("cities");
            return new object[]
            {
                Xml.T("text-to-ask-city", c.L(cities)),
                new XElement("cities", cities.Elements().Select(x => new XElement("city", x.Attribute("id"), Xml.T("name", c.L(x))))),
                new XElement("districts", cities.Descendants("district").Select(x => new XElement("district", x.Attribute("id"),
                    new XAttribute("city-id", x.Parent.Id()), Xml.T("name", c.L(x)))))
            };
        }

        public static object GetI18n(Call c) =>
            new XElement("texts", new XAttribute("version", c.Language.Attribute("texts-version").Value),
                new XAttribute("language-id", c.Language.Id()),
                Store.Data.Element("texts").Elements().Select(t => new XElement("text", new XAttribute("key", t.Attribute("k").Value), new XCData(c.L(t)))));

        // Records the client's reports, answers the feedback card until it has rated and the messages it has not shown.
        public static object Sync(Call c)
        {
            Client client = c.Client;
            string trigger = c.A("open-url-trigger-card-id");
            if (trigger != null && c.Card(trigger) == null)
                throw new ApiError("unknown-card", trigger);
            client.Ratings.AddRange(c.Req.Elements("feedback").Select(f => int.Parse(f.Attribute("rating").Value)));
            client.ShownMessages.UnionWith(c.Req.GetElementsList("shown-messages", "message").Select(m => m.Id()));
            XElement p = c.Partner;
            return new object[]
            {
                c.Render(p.Element("sections")),
                client.Ratings.Count == 0 ? c.Render(p.Element("feedback-card")) : null,
                c.Render(p.Element("menu")),
                c.Render(new XElement("messages", p.Element("messages").Elements().Where(m => !client.ShownMessages.Contains(m.Id()))))
            };
        }

        public static object SyncGeofences(Call c)
        {
            XElement zones = c.Partner.Element("geofence-zones");
            return new object[] { Xml.V("version", zones.Attribute("version").Value), new XElement("geofence-zones", zones.Elements()) };
        }

        public static object GeofenceTriggered(Call c)
        {
            XElement zones = c.Partner.Element("geofence-zones");
            string id = c.A("geofence-id"), cooldown = (string)zones.Attribute("cooldown-minutes");
            if (zones.Elements().All(z => z.Id() != id))
                throw new ApiError("unknown-zone", id);
            return cooldown == null ? null : new XElement("disable-geofencing", new XAttribute("until-timestamp", Xml.Now + long.Parse(cooldown) * 60000));
        }

        public static object SyncGiftCertificates(Call c)
        {
            XElement g = c.Render(c.Partner.Element("gift-certificates"));
            return new object[] { Xml.V("version", g.Attribute("version").Value), g.Elements() };
        }

        public static object Log(Call c)
        {
            List<XElement> got = c.Req.GetElementsList("logs", "log").Concat(c.Req.GetElementsList("blackbox-records", "record")).ToList();
            return Xml.V("received", got.Count);
        }

        public static object GenerateInviteFriendPromoCode(Call c)
        {
            Client client = c.Client;
            while (client.PromoExpiry < Xml.Now)
            {
                string code = Xml.Code("ABCDEFGHJKLMNPQRSTUVWXYZ23456789", 6);
                if (Store.Clients.Values.All(x => x.PromoCode != code))
                {
                    client.PromoCode = code;
                    client.PromoExpiry = Xml.Now + long.Parse(c.Partner.Attribute("promo-days").Value) * 86400000;
                }
            }
            return new XElement("promo-code", new XAttribute("value", client.PromoCode), new XAttribute("expiration-timestamp", client.PromoExpiry));
        }

        public static object SubmitForm(Call c)
        {
            XElement card = c.Card(c.A("card-id"));
            if (card?.Attribute("kind").Value != "form")
                throw new ApiError("unknown-form", c.A("card-id"));
            Dictionary<string, string> answers = c.Req.GetElementsList("answers", "answer").ToDictionary(a => a.Attribute("question-id").Value, a => a.Value);
            bool success = card.Descendants("question").All(q => (string)q.Attribute("required") != "true"
                || !string.IsNullOrWhiteSpace(answers.GetValueOrDefault(q.Id())));
            return new object[] { Xml.V("success", success), Xml.T("result-text", card.Attribute(success ? "ok" : "fail").Value) };
        }

        // A live code per QR string of the client's loyalty cards (typed by a cashier instead of scanning).
        public static object GetDigitalCodeForQrcode(Call c)
        {
            string qr = c.Req.GetCData("qr-code");
            if (!c.Partner.Descendants("card").Any(x => Call.Loyalty.Contains(x.Attribute("kind").Value) && c.Qr(x) == qr))
                throw new ApiError("unknown-card", qr);
            if (!c.Client.DigitalCodes.TryGetValue(qr, out (string Code, long Until) code) || code.Until < Xml.Now)
                c.Client.DigitalCodes[qr] = code = (Xml.Code(Xml.Digits, 6), Xml.Now + long.Parse(c.Partner.Attribute("code-minutes").Value) * 60000);
            return Xml.V("code", code.Code);
        }

        public static object GetBest2payToken(Call c) => Xml.V("token", Guid.NewGuid().ToString("N"));

        public static object SendUserData(Call c)
        {
            List<XElement> answers = c.Req.GetElementsList("answers", "answer").ToList();
            IEnumerable<string> known = c.Partner.Element("info").Element("questions").Elements().Select(q => q.Id());
            bool result = answers.Count > 0 && answers.All(a => known.Contains(a.Attribute("question-id").Value) && !string.IsNullOrWhiteSpace(a.Value));
            if (result)
                answers.ForEach(a => c.Client.UserData[a.Attribute("question-id").Value] = a.Value);
            return Xml.V("result", result);
        }

        public static object GetBoundBankCards(Call c) =>
            new XElement("bank-cards", c.Client.BankCards.Select(k => new XElement("bank-card", new XAttribute("id", k.Key), new XAttribute("mask", k.Value))));

        public static object UnbindBankCard(Call c) => Xml.V("result", c.Client.BankCards.Remove(int.Parse(c.A("bank-card-id"))));

        public static object PaymentIntent(Call c)
        {
            string error = Pay(c);
            XElement gateway = Store.Data.Element("gateway");
            return new object[]
            {
                new XElement("status", new XAttribute("value", error == null ? "approved" : "declined"), new XAttribute("error-type", error ?? "")),
                Xml.T("message", (string)gateway.Attribute(error ?? "approved") ?? gateway.Attribute("declined").Value)
            };
        }

        // The gateway: null when paid, else the error type. A paid bill lowers its total; "remember" binds a new card.
        private static string Pay(Call c)
        {
            decimal amount = Xml.D(c.A("amount"));
            string type = c.A("payment-type"), bill = c.A("bill-number"), itemId = c.A("gift-certificate-item-id"), cardId = c.A("bank-card-id");
            string pan = c.Req.GetCData("pan")?.Replace(" ", "");
            XElement item = c.Partner.Descendants("item").FirstOrDefault(i => i.Id() == itemId);
            if (type != "buy-certificate" && type != "public-utilities")
                return "unknown-payment-type";
            if (type == "buy-certificate" ? item == null : Eis.Bill(c, bill) == null)
                return type == "buy-certificate" ? "unknown-item" : "unknown-bill";
            if (amount <= 0 || item != null && Xml.D(item.Attribute("price").Value) != amount)
                return "wrong-amount";
            if (cardId != null && !c.Client.BankCards.ContainsKey(int.Parse(cardId)))
                return "unknown-bank-card";
            XElement expiry = c.Req.Element("expiry");
            int month = (int?)expiry?.Attribute("month") ?? 0, year = (int?)expiry?.Attribute("year") ?? 0;
            if (cardId == null && (month < 1 || month > 12 || new DateTime(year, month, 1).AddMonths(1) <= DateTime.UtcNow))
                return "invalid-card";
            if (!Store.GatewayApproves)
                return "declined-by-bank";
            if (item == null)
                Store.Paid[c.Pid + bill] = Store.Paid.GetValueOrDefault(c.Pid + bill) + amount;
            if (cardId == null && Convert.ToBoolean(c.A("remember")))
                c.Client.BankCards[++Store.LastBankCardId] = pan.Substring(0, 4) + " **** **** " + pan.Substring(pan.Length - 4);
            return null;
        }
    }
}
