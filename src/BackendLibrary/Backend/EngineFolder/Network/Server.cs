/*
 * Describes the configured server by its URL and by the same URL with the host swapped for its
 * first IPv4 address, each with a smart-ping form. The DNS lookup runs in the constructor.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace BackendLibrary.Backend.EngineFolder.Network
{
    public class Server
    {
        private Server(string url)
        {
            Url = url;
            string host = new Uri(url).Host;
            // First throws InvalidOperationException when the host has no IPv4 address.
            IPAddress ip = Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork);
            IpUrl = url.Replace("//" + host, "//" + ip);
        }

        public string Url { get; }
        public string IpUrl { get; }
        public string UrlGet => Url + "/smart-ping";
        public string IpUrlGet => IpUrl + "/smart-ping";

        // Only the configured server is known, whatever form is passed.
        public static Server GetServerByUrl(string url)
        {
            return new Server(LpBackend.Instance.PlatformConfiguration.ServerUrl);
        }
    }
}
