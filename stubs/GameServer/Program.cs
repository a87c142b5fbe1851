// Stand-in for the game's server: starts the hub at the setting ServerUrl (default
// http://localhost:5000/) and reads the lines `newgame USER1 USER2 [HOURS]` and `quit` from
// standard input.
using System;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PXW.GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var app = Start(args);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (!Command(line))
                {
                    Console.WriteLine("error: newgame USER1 USER2 [HOURS], or quit");
                }
            }
            app.StopAsync().Wait();
        }

        /// <summary>
        /// Starts the server (args as on the command line, e.g. --ServerUrl=http://127.0.0.1:0/).
        /// </summary>
        public static WebApplication Start(params string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            builder.Services.AddSignalR().AddNewtonsoftJsonProtocol(options => options.PayloadSerializerSettings = JsonHelper.Settings);
            var app = builder.Build();
            app.Urls.Add(builder.Configuration["ServerUrl"] ?? "http://localhost:5000/");
            app.MapHub<garvoVoGamePXWHub>("/garvoVoGamePXWHub");
            app.StartAsync().Wait();
            return app;
        }

        /// <summary>
        /// The address the server listens at.
        /// </summary>
        public static string Address(WebApplication app)
        {
            return app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        }

        /// <summary>
        /// Carries out a typed line: newgame USER1 USER2 [HOURS] (two users). False if the line is not one.
        /// </summary>
        public static bool Command(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Guid one, two;
            double hours = 24;
            if (words.Length < 3 || words.Length > 4 || words[0] != "newgame" || !Guid.TryParse(words[1], out one) || !Guid.TryParse(words[2], out two) || one == two
                || (words.Length == 4 && !double.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out hours)))
            {
                return false;
            }
            Store.NewGame(one, two, hours);
            return true;
        }
    }
}
