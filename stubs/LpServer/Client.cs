// LpServer, stand-in for the partner's servers: what it knows of one app installation (by client-id).
using System.Collections.Generic;

namespace LpServer
{
    public class Client
    {
        public string Id, PartnerId, PublicId, LanguageId, CityId, PromoCode;
        public long PromoExpiry;
        public readonly List<int> Ratings = new List<int>();
        public readonly HashSet<string> ShownMessages = new HashSet<string>();
        public readonly Dictionary<string, string> UserData = new Dictionary<string, string>();
        public readonly Dictionary<string, (string Code, long Until)> DigitalCodes = new Dictionary<string, (string Code, long Until)>();
        public readonly Dictionary<int, string> BankCards = new Dictionary<int, string>();
    }
}
