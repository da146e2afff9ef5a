// Stand-in for the game's PHP web server (the scripts under
// http://www.sailing-server.example/_newapps/sailingRace/assetStoreVersion/).
// Kestrel on 127.0.0.1 only; the game reaches it through http_proxy, so requests arrive in
// proxy form and are routed on their path. Players and runs are kept as JSON in the data
// folder, ghost files in shipData/, uploaded images in images/. The race levels and their
// blank icons come from levels.txt and seed/ beside the assembly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

public static class SailingServerStandIn
{
    public const string Prefix = "/_newapps/sailingRace/assetStoreVersion/";

    public class Player
    {
        public string Name { get; set; }
        public string Country { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string Avatar { get; set; }
        public string UniqueId { get; set; }
        public float Coins { get; set; }
        public string Platform { get; set; }
        public int Won { get; set; }
        public int Lost { get; set; }
        public int[] Boats { get; set; } = new int[11];
        public int BoatInUse { get; set; }
    }

    public class Run
    {
        public string Name { get; set; }
        public string Country { get; set; }
        public string UniqueId { get; set; }
        public float Score { get; set; }
        public string RaceId { get; set; }
        public string DataFileName { get; set; }
        public string Email { get; set; }
        public string Avatar { get; set; }
        public string SceneName { get; set; }
        public string ArrivalOrder { get; set; }
        public string BoatCode { get; set; }
        public string Platform { get; set; }
    }

    static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { WriteIndented = true };
    static readonly FormOptions formLimits = new FormOptions { ValueLengthLimit = int.MaxValue, MultipartBodyLengthLimit = long.MaxValue };

    // What one running server holds: its data folder, players, runs and the seed levels.
    class Store
    {
        public string dataDir;
        public List<Player> players;
        public List<Run> runs;
        public List<string> levels;

        public Store(string dir)
        {
            dataDir = Path.GetFullPath(dir);
            Directory.CreateDirectory(Path.Combine(dataDir, "shipData"));
            Directory.CreateDirectory(Path.Combine(dataDir, "images"));
            players = Load<Player>("players.json");
            runs = Load<Run>("runs.json");
            foreach (Player p in players)
                if (p.Boats == null || p.Boats.Length != 11) p.Boats = new int[11];
            string levelsFile = Path.Combine(AppContext.BaseDirectory, "levels.txt");
            levels = File.Exists(levelsFile)
                ? File.ReadAllLines(levelsFile).Select(l => l.Trim()).Where(l => l.Length > 0).ToList()
                : new List<string>();
        }

        List<T> Load<T>(string file)
        {
            string path = Path.Combine(dataDir, file);
            if (!File.Exists(path)) return new List<T>();
            return JsonSerializer.Deserialize<List<T>>(File.ReadAllText(path)) ?? new List<T>();
        }

        public void Save()
        {
            Write("players.json", JsonSerializer.Serialize(players, jsonOptions));
            Write("runs.json", JsonSerializer.Serialize(runs, jsonOptions));
        }

        void Write(string file, string text)
        {
            string path = Path.Combine(dataDir, file);
            File.WriteAllText(path + ".tmp", text);
            File.Move(path + ".tmp", path, true);
        }

        public Player Find(string name, string email)
        {
            return players.Find(p => p.Name == name && p.Email == email);
        }
    }

    public static WebApplication Start(string dataDir)
    {
        Store store = new Store(dataDir);

        WebApplicationBuilder builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.WebHost.UseKestrelCore();
        builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, 0));
        builder.Services.AddRoutingCore();
        // No Ctrl+C handling of its own: the process that embeds it decides when to end.
        builder.Services.AddSingleton<IHostLifetime, QuietLifetime>();
        WebApplication app = builder.Build();

        MapScript(app, store, "getRaceToCreateData.php", RaceToCreateData);
        MapScript(app, store, "checkForUserName.php", (s, f) => s.players.Any(p => p.Name == V(f, "name")) ? "false" : "true");
        MapScript(app, store, "registerPlayer.php", RegisterPlayer);
        MapScript(app, store, "getPlayerData.php", PlayerData);
        MapScript(app, store, "races.php", Races);
        MapScript(app, store, "UploadFile.php", (s, f) => SaveUpload(s, "shipData", V(f, "fname"), System.Text.Encoding.UTF8.GetBytes(V(f, "action"))));
        MapScript(app, store, "UploadImage.php", UploadImage);
        MapFolder(app, store, "shipData", "text/plain; charset=utf-8");
        MapFolder(app, store, "images", "image/png");
        // Anything else (a CONNECT for https://ipinfo.io included) finds no route: 404 at once.

        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    public static string Url(WebApplication app)
    {
        return app.Urls.First().TrimEnd('/');
    }

    static void MapScript(WebApplication app, Store store, string script, Func<Store, IFormCollection, string> answer)
    {
        app.MapPost(Prefix + script, (RequestDelegate)(async ctx =>
        {
            IFormCollection form = ctx.Request.HasFormContentType
                ? await ctx.Request.ReadFormAsync(formLimits)
                : FormCollection.Empty;
            string text;
            lock (store) text = answer(store, form);
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            await ctx.Response.WriteAsync(text);
        }));
    }

    static void MapFolder(WebApplication app, Store store, string folder, string contentType)
    {
        app.MapGet(Prefix + folder + "/{fname}", (RequestDelegate)(async ctx =>
        {
            string fname = Path.GetFileName((string)ctx.Request.RouteValues["fname"] ?? "");
            string path = Path.Combine(store.dataDir, folder, fname);
            if (!File.Exists(path) && folder == "images") path = Path.Combine(AppContext.BaseDirectory, "seed", fname);
            if (fname.Length == 0 || !File.Exists(path))
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            ctx.Response.ContentType = contentType;
            await ctx.Response.SendFileAsync(path);
        }));
    }

    // A form value, "" when missing.
    static string V(IFormCollection f, string key)
    {
        return f[key].ToString();
    }

    // A number-like form value, "0" when missing.
    static string N(IFormCollection f, string key)
    {
        string v = V(f, key);
        return v.Length == 0 ? "0" : v;
    }

    static string Inv(float v) { return v.ToString(CultureInfo.InvariantCulture); }
    static string Inv(int v) { return v.ToString(CultureInfo.InvariantCulture); }

    static bool ParseFloat(string s, out float v)
    {
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
    }

    // "boat_N" or "N" -> N in 0..10.
    static bool ParseBoat(string s, out int boat)
    {
        if (s.StartsWith("boat_")) s = s.Substring(5);
        return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out boat) && boat >= 0 && boat <= 10;
    }

    static string RaceToCreateData(Store s, IFormCollection f)
    {
        switch (V(f, "action"))
        {
            case "getrows":
                return Inv(s.levels.Count);
            case "getAll":
                string racename = V(f, "racename");
                if (racename.Length == 0) return string.Join("%", s.levels);
                string row = s.levels.Find(l => l.Split('#')[0] == racename);
                if (row == null) return "false";
                // By name the client reads "0" as an empty buoy slot.
                string[] fields = row.Split('#');
                for (int i = 11; i <= 32 && i < fields.Length; i++)
                    if (fields[i] == "NULL") fields[i] = "0";
                return string.Join("#", fields);
        }
        return "false";
    }

    static string RegisterPlayer(Store s, IFormCollection f)
    {
        string name = V(f, "name");
        if (name.Length == 0 || s.players.Any(p => p.Name == name)) return "false";
        float coins;
        if (!ParseFloat(N(f, "coins"), out coins)) return "false";
        Player player = new Player
        {
            Name = name, Country = V(f, "country"), Password = V(f, "password"), Email = V(f, "email"),
            Avatar = V(f, "avatar"), UniqueId = V(f, "uniqueid"), Coins = coins, Platform = N(f, "platform"),
        };
        player.Boats[0] = 1;
        player.BoatInUse = 0;
        s.players.Add(player);
        s.Save();
        return "true";
    }

    static string PlayerData(Store s, IFormCollection f)
    {
        Player p = s.Find(V(f, "name"), V(f, "email"));
        if (p == null) return "false";
        int boat;
        float value;
        switch (V(f, "action"))
        {
            case "getAll":
                List<string> line = new List<string> {
                    p.Name, p.Country, p.UniqueId, Inv(p.Won), Inv(p.Lost), p.Email, p.Avatar, Inv(p.Coins),
                    "1", p.Password == "FACEBOOK" ? "1" : "0", "1", p.Password, p.Platform };
                line.AddRange(p.Boats.Select(b => Inv(b)));
                line.Add(Inv(p.BoatInUse));
                return string.Join(" ", line);
            case "setBoatToUse":
                if (!ParseBoat(V(f, "boatidx"), out boat)) return "false";
                p.BoatInUse = boat;
                break;
            case "updateBoats":
                if (!ParseBoat(V(f, "boatcolumn"), out boat) || !ParseFloat(V(f, "value"), out value)) return "false";
                p.Boats[boat] = 1;
                p.Coins = value;
                break;
            case "updateCoins":
                if (!ParseFloat(V(f, "value"), out value)) return "false";
                p.Coins = value;
                break;
            case "updateBoatCode":
                if (!ParseBoat(V(f, "boatcolumn"), out boat)) return "false";
                p.Boats[boat] = 1;
                break;
            default:
                return "false";
        }
        s.Save();
        return "true";
    }

    static string Races(Store s, IFormCollection f)
    {
        string raceId = V(f, "raceid");
        // Best first: the lowest race time; equal times keep their arrival order.
        List<Run> best = s.runs.Where(r => r.RaceId == raceId).OrderBy(r => r.Score).ToList();
        switch (V(f, "action"))
        {
            case "insert":
                float score;
                if (!ParseFloat(V(f, "score"), out score)) return "false";
                s.runs.Add(new Run
                {
                    Name = V(f, "name"), Country = V(f, "country"), UniqueId = V(f, "uniqueid"), Score = score,
                    RaceId = raceId, DataFileName = V(f, "datafilename"), Email = V(f, "email"), Avatar = V(f, "avatar"),
                    SceneName = V(f, "scenename"), ArrivalOrder = N(f, "arrivalorder"), BoatCode = N(f, "boatcode"),
                    Platform = N(f, "platform"),
                });
                s.Save();
                return "true";
            case "getWorldBestGhostList":
                int limit;
                if (int.TryParse(V(f, "limit"), NumberStyles.Integer, CultureInfo.InvariantCulture, out limit) && limit >= 0)
                    best = best.Take(limit).ToList();
                if (best.Count == 0) return "true";
                return string.Join("\n", best.Select(r => string.Join(" ",
                    r.Name, Inv(r.Score), r.Country, r.DataFileName, r.Avatar, r.BoatCode, r.Platform)));
            case "getWorldBest":
                if (best.Count == 0) return "true";
                return string.Join(" ", best[0].Name, Inv(best[0].Score), best[0].Country, best[0].Avatar);
            case "getPlayerBest":
                Run mine = best.Find(r => r.Name == V(f, "name") && r.Email == V(f, "email"));
                return mine == null ? "true" : Inv(mine.Score);
        }
        return "false";
    }

    static string UploadImage(Store s, IFormCollection f)
    {
        IFormFile file = f.Files["file"];
        if (file == null) return "false";
        using (MemoryStream ms = new MemoryStream())
        {
            file.CopyTo(ms);
            return SaveUpload(s, "images", V(f, "fname"), ms.ToArray());
        }
    }

    static string SaveUpload(Store s, string folder, string fname, byte[] bytes)
    {
        fname = Path.GetFileName(fname);
        if (fname.Length == 0) return "false";
        File.WriteAllBytes(Path.Combine(s.dataDir, folder, fname), bytes);
        return "true";
    }

    class QuietLifetime : IHostLifetime
    {
        public Task WaitForStartAsync(CancellationToken cancellationToken) { return Task.CompletedTask; }
        public Task StopAsync(CancellationToken cancellationToken) { return Task.CompletedTask; }
    }
}
