// Stand-in for the app's remote content servers: the program's start.
// dotnet run --project stubs/CarApi -- --urls http://127.0.0.1:PORT
using System;
using Microsoft.Extensions.Hosting;

namespace CarApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int at = Array.IndexOf(args, "--urls");
            string urls = at >= 0 && at + 1 < args.Length ? args[at + 1] : "http://127.0.0.1:5599";
            var app = CarApiServer.Start(urls);
            Console.WriteLine("CarApi listening on " + urls);
            app.WaitForShutdown();
        }
    }
}
