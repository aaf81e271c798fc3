// Stand-in for the app's remote content servers (api.autoapp.example, m.tornefen.com, m.autosite.example,
// the search address, the template pages and the image hosts): one HTTP server on 127.0.0.1. The app keeps
// its addresses and reaches it through the standard proxy setting (http_proxy), so requests arrive in
// absolute form and are dispatched on host and path. Tests start it in-process and read what it received.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Logging;

namespace CarApi
{
    public static class CarApiServer
    {
        /// <summary>Every request target as received, in absolute form.</summary>
        public static readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

        /// <summary>Accepted orders: the query's keys and values, plus "handler" (dealerorder or replacecarorder).</summary>
        public static readonly ConcurrentQueue<Dictionary<string, string>> Orders = new ConcurrentQueue<Dictionary<string, string>>();

        /// <summary>Accepted feedback: the query's keys and values.</summary>
        public static readonly ConcurrentQueue<Dictionary<string, string>> Feedback = new ConcurrentQueue<Dictionary<string, string>>();

        /// <summary>When set, encrypted replies carry an MD5 that does not match, as a damaged reply would.</summary>
        public static bool TamperEncryption { get; set; }

        public static void Clear()
        {
            Requests.Clear();
            Orders.Clear();
            Feedback.Clear();
            TamperEncryption = false;
        }

        public static WebApplication Start(int port)
        {
            return Start("http://127.0.0.1:" + port);
        }

        /// <summary>Starts listening on the given address and returns the running app (StopAsync ends it).</summary>
        public static WebApplication Start(string urls)
        {
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(urls);
            var app = builder.Build();
            var replies = new Replies(Path.Combine(AppContext.BaseDirectory, "data"));
            app.Run(context => Answer(context, replies));
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        private static async Task Answer(HttpContext context, Replies replies)
        {
            string target = context.Features.Get<IHttpRequestFeature>().RawTarget;
            Requests.Enqueue(target.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? target : "http://" + context.Request.Host + target);
            Reply reply;
            try
            {
                reply = replies.Answer(context.Request);
            }
            catch (Exception error)
            {
                reply = new Reply(500, "text/plain; charset=utf-8", System.Text.Encoding.UTF8.GetBytes(error.Message));
            }
            context.Response.StatusCode = reply.Status;
            context.Response.ContentType = reply.ContentType;
            await context.Response.Body.WriteAsync(reply.Body);
        }
    }

    public record Reply(int Status, string ContentType, byte[] Body);
}
