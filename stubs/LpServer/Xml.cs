// LpServer, stand-in for the partner's servers: wire-format helpers.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace LpServer
{
    public static class Xml
    {
        public const string Digits = "0123456789";

        public static string Id(this XElement e) => e.Attribute("id").Value;

        public static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        public static XElement V(string name, object value) => new XElement(name, new XAttribute("value", value));

        public static XElement T(string name, string text) => new XElement(name, new XCData(text ?? ""));

        public static string M(decimal d) => d.ToString("0.00", CultureInfo.InvariantCulture);

        public static decimal D(string s) => decimal.Parse(s, CultureInfo.InvariantCulture);

        public static string Code(string alphabet, int length) =>
            new string(Enumerable.Range(0, length).Select(i => alphabet[Random.Shared.Next(alphabet.Length)]).ToArray());
    }
}
