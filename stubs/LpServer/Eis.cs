// LpServer, stand-in for the partner's external-integration server: its people by phone, SMS codes and bills.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;

namespace LpServer
{
    public static class Eis
    {
        private static XElement Root(Call c) =>
            c.Partner.Element("eis") ?? throw new ApiError("unknown-request-type", "no external system for partner " + c.Pid);

        private static XElement Person(Call c, string phone) => Root(c).Elements("person").FirstOrDefault(p => p.Attribute("phone").Value == phone);

        private static XElement SmsSettings(Call c) => c.Partner.Descendants("external-sms-validation-settings").First();

        private static XElement Authorized(Call c) =>
            Store.Authorized.TryGetValue(c.Pid + "/" + c.Client.PublicId, out string phone) ? Person(c, phone) : null;

        public static XElement Bill(Call c, string number) => Authorized(c)?.Elements("bill").FirstOrDefault(b => b.Attribute("number").Value == number);

        private static object Answer(string flag, string refused) =>
            new object[] { Xml.V(flag, refused == null), refused == null ? null : Xml.T("message", refused) };

        private static void SendSms(Call c, string phone)
        {
            XElement s = SmsSettings(c);
            int length = Random.Shared.Next(int.Parse(s.GetAttributeValueTag("sms-code-min-length")), int.Parse(s.GetAttributeValueTag("sms-code-max-length")) + 1);
            // The code is only written to standard output and kept in the store, and no SMS is
            // sent.
            Console.WriteLine("SMS to " + phone + ": " + (Store.SmsCodes[c.Pid + phone] = Xml.Code(Xml.Digits, length)));
        }

        // A known phone gets a code at once: the app goes straight to the code screen.
        public static object CheckClientExistence(Call c)
        {
            string phone = c.Req.GetCData("phone");
            bool found = Person(c, phone) != null;
            if (found)
                SendSms(c, phone);
            return Xml.V("found", found);
        }

        public static object RegisterNewClient(Call c)
        {
            string phone = c.Req.GetCData("phone"), name = c.Req.GetCData("name"), surname = c.Req.GetCData("surname");
            string refused = Person(c, phone) != null ? "known-phone"
                : string.IsNullOrWhiteSpace(name) || name.Length > 20 || string.IsNullOrWhiteSpace(surname) ? "bad-name" : null;
            if (refused == null)
            {
                Root(c).Add(new XElement("person", new XAttribute("phone", phone), new XAttribute("name", name), new XAttribute("surname", surname)));
                SendSms(c, phone);
            }
            return Answer("accepted", refused == null ? null : Root(c).Attribute(refused).Value);
        }

        public static object SmsCodeRequest(Call c)
        {
            string phone = c.Req.GetCData("phone");
            XElement s = SmsSettings(c);
            int resends = Store.SmsResends[c.Pid + phone] = Store.SmsResends.GetValueOrDefault(c.Pid + phone) + 1;
            string refused = Person(c, phone) == null ? Root(c).Attribute("unknown-phone").Value
                : resends > int.Parse(s.GetAttributeValueTag("retry-sms-request-max-count")) ? s.GetCData("sms-enter-code-max-retries-reached") : null;
            if (refused == null)
                SendSms(c, phone);
            return Answer("result", refused);
        }

        public static object SmsVerification(Call c)
        {
            string phone = c.Req.GetCData("phone"), key = c.Pid + phone;
            bool accepted = Store.SmsCodes.TryGetValue(key, out string code) && code == c.Req.GetAttributeValueTag("sms-code");
            if (accepted)
            {
                Store.SmsCodes.Remove(key);
                Store.SmsResends.Remove(key);
                Store.Authorized[c.Pid + "/" + c.Client.PublicId] = phone;
                // Cards the person bound before are the client's once the phone is verified.
                foreach (XElement card in Person(c, phone).Elements("bank-card"))
                    c.Client.BankCards[++Store.LastBankCardId] = card.Attribute("mask").Value;
            }
            return Answer("accepted", accepted ? null : Root(c).Attribute("wrong-code").Value);
        }

        public static object GetBills(Call c)
        {
            XElement eis = Root(c), person = Authorized(c) ?? throw new ApiError("not-authorized", "phone not verified");
            List<XElement> bills = person.Elements("bill").Where(b => b.Attribute("card-id").Value == c.A("card-id")).ToList();
            return new object[]
            {
                Xml.T("header", eis.Attribute("header").Value),
                Xml.T("payment-button-name", eis.Attribute("payment-button-name").Value),
                new XElement("categories", eis.Elements("category").Where(k => bills.Any(b => b.Attribute("category-id").Value == k.Id()))
                    .Select(k => new XElement("category", k.Attribute("id"), k.Attribute("priority"), Xml.T("name", k.Value)))),
                new XElement("bills", bills.Select(b => RenderBill(c, eis, b)))
            };
        }

        private static XElement RenderBill(Call c, XElement eis, XElement b)
        {
            decimal previous = Xml.D(b.Attribute("previous").Value), charged = b.Elements().Sum(p => Xml.D(p.Attribute("value").Value));
            decimal paid = Store.Paid.GetValueOrDefault(c.Pid + b.Attribute("number").Value), total = Math.Max(0, previous + charged - paid);
            Func<string, string, XElement> labeled = (name, value) => new XElement(name, new XAttribute("value", value), new XCData(eis.Attribute(name).Value));
            return new XElement("bill", b.Attribute("category-id"), b.Attribute("priority"), labeled("bill-number", b.Attribute("number").Value),
                Xml.T("name", b.Attribute("name").Value), labeled("balance-previous-period", Xml.M(previous)), labeled("balance-current-period", Xml.M(paid)),
                new XElement("total", new XAttribute("visible-price", Xml.M(total) + c.Partner.Element("info").GetAttributeValueTag("currency")),
                    new XAttribute("payment-price", Xml.M(total)), b.Attribute("editable")),
                labeled("current-bill", Xml.M(charged)),
                new XElement("detalization", b.Elements().Select(p => new XElement("bill-part", p.Attribute("priority"), p.Attribute("value"), new XCData(p.Value)))));
        }
    }
}
