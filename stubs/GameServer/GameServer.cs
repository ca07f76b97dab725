// Stand-in for the game's server and the own-ads server, on 127.0.0.1. For any host it answers a
// request with the file of its data folder named by the path's last segment (levels.php,
// getAppRanking, getAds2.php, an ad image...), 404 where there is none, and it answers the login
// that API sends. The scripts' own addresses reach it through the http_proxy setting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public class GameServer : IDisposable
{
    public string url;
    // "id name" of each player who logged in.
    public List<string> logins = new List<string>();
    WebApplication app;

    public GameServer(string dataFolder)
    {
        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        app = builder.Build();
        app.Urls.Add("http://127.0.0.1:0");
        app.Run(async context =>
        {
            string name = Path.GetFileName(context.Request.Path.Value);
            string file = Path.Combine(dataFolder, name);
            if (name == "login" && context.Request.HasFormContentType)
            {
                IFormCollection form = await context.Request.ReadFormAsync();
                lock (logins) logins.Add(form["id"] + " " + form["name"]);
                await context.Response.WriteAsync("OK");
            }
            else if (name != "" && File.Exists(file))
            {
                await context.Response.SendFileAsync(file);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        });
        app.StartAsync().Wait();
        url = app.Urls.First();
    }

    public void Dispose()
    {
        app.StopAsync().Wait();
    }
}
