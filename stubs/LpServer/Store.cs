// LpServer, stand-in for the partner's servers: its state, data.xml plus what requests changed.
using System.Collections.Generic;
using System.Xml.Linq;

namespace LpServer
{
    public static class Store
    {
        public static readonly object Lock = new object();
        // data.xml; people registered in the external system are added to it.
        public static XElement Data;
        public static readonly Dictionary<string, Client> Clients = new Dictionary<string, Client>();
        // Keys: partner id + phone / partner id + "/" + public-id (→ phone verified by SMS) / partner id + bill number.
        public static readonly Dictionary<string, string> SmsCodes = new Dictionary<string, string>();
        public static readonly Dictionary<string, int> SmsResends = new Dictionary<string, int>();
        public static readonly Dictionary<string, string> Authorized = new Dictionary<string, string>();
        public static readonly Dictionary<string, decimal> Paid = new Dictionary<string, decimal>();
        public static bool GatewayApproves;
        public static int LastBankCardId;
    }
}
