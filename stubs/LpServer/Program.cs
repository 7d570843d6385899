// LpServer: stand-in for the partner's platform server, external-integration server, user-data server and card-payment
// gateway; answers the app's encrypted XML protocol on 127.0.0.1 from data.xml and in-memory state.
using System;
using System.IO;
using System.Net;
using System.Xml.Linq;
using BackendLibrary.Backend.Utils;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;

namespace LpServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            Crypto.Configure(builder.Configuration["crypto_key"], builder.Configuration["crypto_iv"]);
            Store.Data = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "data.xml")).Root;
            WebApplication app = builder.Build();
            app.MapGet("/smart-ping", (string request) => Api.SmartPing(request));
            app.MapGet("/images/{name}.png", () => Results.Bytes(Png.Blank, "image/png"));
            // The public page the app reads to tell "our server is down" from "no internet".
            app.MapGet("/library/test/success.html", () => Results.Content("<HTML><HEAD><TITLE>Success</TITLE></HEAD><BODY>Success</BODY></HTML>", "text/html"));
            // Test hook: the gateway approves payments after "approve" until "decline".
            app.MapPost("/test/gateway/{verdict:regex(^(approve|decline)$)}", (HttpContext ctx, string verdict) =>
            {
                if (!IPAddress.IsLoopback(ctx.Connection.RemoteIpAddress))
                    return Results.StatusCode(403);
                lock (Store.Lock)
                    Store.GatewayApproves = verdict == "approve";
                return Results.Text(verdict + "d");
            });
            app.MapPost("/{**path}", async (HttpContext ctx, string path) =>
            {
                MemoryStream body = new MemoryStream();
                await ctx.Request.Body.CopyToAsync(body);
                return Api.Handle(path ?? "", body.ToArray(), ctx.Request.Scheme + "://" + ctx.Request.Host);
            });
            app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine("LpServer listening on " + string.Join(" ", app.Urls)));
            app.Run();
        }
    }
}
