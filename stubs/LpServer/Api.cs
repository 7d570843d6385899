// LpServer, stand-in for the partner's servers: decrypts a request, runs the method named by its type, encrypts the answer.
using System;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.Utils;
using Microsoft.AspNetCore.Http;

namespace LpServer
{
    public static class Api
    {
        // Type "get-partner-info" runs Platform.GetPartnerInfo(Call); Eis types are served under eis/1.0/.
        public static IResult Handle(string path, byte[] body, string baseUrl)
        {
            string xml, type = "";
            try
            {
                xml = Crypto.Decrypt(body);
            }
            catch (Exception)
            {
                return Results.BadRequest();
            }
            XElement answer;
            lock (Store.Lock)
            {
                try
                {
                    XElement request = XElement.Parse(xml);
                    type = request.GetAttributeValue("type") ?? "";
                    string name = string.Concat(Array.ConvertAll(type.Split('-'), w => w == "" ? "" : char.ToUpper(w[0]) + w.Substring(1)));
                    MethodInfo handler = typeof(Platform).GetMethod(name, new[] { typeof(Call) }) ?? typeof(Eis).GetMethod(name, new[] { typeof(Call) })
                        ?? throw new ApiError("unknown-request-type", type);
                    string where = handler.DeclaringType == typeof(Eis) ? "eis/1.0/" + type : type == "send-user-data" ? "user-data" : type;
                    if (where != path.TrimEnd('/'))
                        return Results.NotFound();
                    if (request.GetAttributeValue("protocol-version") != "9")
                        throw new ApiError("unsupported-protocol-version", "9 expected");
                    answer = new XElement("response", new XAttribute("protocol-version", 9), new XAttribute("type", type),
                        new XAttribute("current-server-timestamp", Xml.Now), handler.Invoke(null, new object[] { new Call(request, baseUrl) }));
                }
                catch (Exception e)
                {
                    ApiError error = (e as TargetInvocationException)?.InnerException as ApiError ?? e as ApiError;
                    answer = new XElement("response", new XAttribute("protocol-version", 9), new XAttribute("type", "error"), new XAttribute("request-type", type),
                        new XAttribute("error-type", error?.Code ?? "bad-request"), Xml.T("message", (error ?? e.InnerException ?? e).Message));
                }
            }
            return Results.Text(Crypto.Encrypt(answer.ToString(SaveOptions.DisableFormatting)), "application/octet-stream");
        }

        public static IResult SmartPing(string request)
        {
            try
            {
                string clientId = XElement.Parse(Crypto.Decrypt(Encoding.ASCII.GetBytes(request))).GetAttributeValue("client-id") ?? "";
                lock (Store.Lock)
                    return Results.Text(Store.Clients.ContainsKey(clientId) ? "true" : "false");
            }
            catch (Exception)
            {
                return Results.BadRequest();
            }
        }
    }
}
