// Stand-in for the company's servers: host set-up (loopback only) and route registration.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Zalvira.WCF.Auction.DirectLink;
using Zalvira.WCF.Contracts;

namespace Zalvira.Server
{
    public static class Program
    {
        public const string DefaultUrl = "http://127.0.0.1:5080";

        public static void Main(string[] args) => Build(args).Run();

        /// <summary>
        /// Builds the server without starting it. Arguments: --urls (loopback addresses only; port 0 picks a free
        /// port, read back from app.Urls after StartAsync) and --seed FILE (default seed.json beside the program).
        /// </summary>
        public static WebApplication Build(params string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            string urls = builder.Configuration["urls"] ?? DefaultUrl;
            foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                string host = new Uri(url.Replace("*", "any").Replace("+", "any")).Host;
                if (host != "localhost" && !(IPAddress.TryParse(host, out var ip) && IPAddress.IsLoopback(ip)))
                    throw new ArgumentException($"{url}: the stand-in listens on loopback addresses only.");
            }
            builder.WebHost.UseUrls(urls);

            var store = Store.Load(builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
            builder.Services.AddSingleton(store);
            var app = builder.Build();

            // The app's Web API address carries a version segment (".../2.61.0.5/route"); routes are served with or without it.
            app.Use((context, next) =>
            {
                var m = Regex.Match(context.Request.Path.Value ?? "", @"^/\d+(\.\d+)+(?=/|$)");
                if (m.Success) context.Request.Path = context.Request.Path.Value.Substring(m.Length);
                return next(context);
            });
            app.UseRouting();

            app.Lifetime.ApplicationStarted.Register(() => store.Started(app.Urls.First().TrimEnd('/').Replace("://localhost", "://127.0.0.1")));
            WebApi.Map(app, store);
            var auction = new SoapEndpoint(typeof(IAuctionContract), new AuctionService(store), store.Sync);
            var directLink = new SoapEndpoint(typeof(IDirectLinkContract), new DirectLinkService(store), store.Sync);
            app.MapPost("/auction", auction.HandleAsync);
            app.MapPost("/directlink", directLink.HandleAsync);
            SellHound.Map(app, store);
            return app;
        }
    }
}
