// Stand-in: a small working replacement of the app's backend for local runs and tests.
namespace Server;

public static class BackendServer
{
    const string MissingParams = "Missing parameters";

    record Account(string UserId, string Name, string Email, string Password);

    record Video(int Id, string UserId, string Name, string AudioName, string SharableUrl, string UploadedOn);

    public static WebApplication Start(string url, string dataDir)
    {
        string root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(dataDir));
        Directory.CreateDirectory(root);
        var accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        var videos = new List<Video>();
        var gate = new object();
        int lastId = 0;

        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(o => o.Limits.MaxRequestBodySize = null);
        var app = builder.Build();
        app.Urls.Add(url);

        Account UserOf(HttpRequest req)
        {
            string id = req.Headers["userId"];
            lock (gate)
            {
                return accounts.Values.FirstOrDefault(a => a.UserId == id);
            }
        }

        app.MapPost("cameo/public/user/signupByEmail", async (HttpRequest req) =>
        {
            var f = await req.ReadFormAsync();
            string email = f["email"], name = f["name"], password = f["password"];
            if (Missing(email, name, password))
            {
                return Fail(400, MissingParams);
            }
            lock (gate)
            {
                if (accounts.ContainsKey(email))
                {
                    return Fail(800, "Email already registered");
                }
                return Ok(UserJson(accounts[email] = NewAccount(email, name, password)));
            }
        });

        app.MapPost("cameo/public/user/loginbyEmail", async (HttpRequest req) =>
        {
            var f = await req.ReadFormAsync();
            string email = f["email"], password = f["password"];
            lock (gate)
            {
                if (!Missing(email, password) && accounts.TryGetValue(email, out var a) && a.Password == password)
                {
                    return Ok(UserJson(a));
                }
            }
            return Fail(800, "Invalid email or password");
        });

        app.MapPost("cameo/public/user/login", async (HttpRequest req) =>
        {
            var f = await req.ReadFormAsync();
            string email = f["email"], name = f["name"];
            if (Missing(email))
            {
                return Fail(400, MissingParams);
            }
            lock (gate)
            {
                if (!accounts.TryGetValue(email, out var a))
                {
                    a = accounts[email] = NewAccount(email, Missing(name) ? email : name, null);
                }
                return Ok(UserJson(a));
            }
        });

        app.MapPost("cameo/public/password/forgot", async (HttpRequest req) =>
        {
            string email = (await req.ReadFormAsync())["email"];
            if (Missing(email))
            {
                return Fail(400, MissingParams);
            }
            lock (gate)
            {
                if (!accounts.ContainsKey(email))
                {
                    return Fail(800, "No account with this email");
                }
            }
            return Ok("Password reset link sent to " + email);
        });

        app.MapPost("video", async (HttpRequest req) =>
        {
            var user = UserOf(req);
            if (user == null)
            {
                return Fail(403, "No known user");
            }
            var f = await req.ReadFormAsync();
            IFormFile file = f.Files["file"], preview = f.Files["previewFile"];
            if (file == null || preview == null)
            {
                return Fail(400, MissingParams);
            }
            int id = Interlocked.Increment(ref lastId);
            await Save(file, Path.Combine(root, "videos", id + ".mp4"));
            await Save(preview, Path.Combine(root, "previews", id + ".png"));
            var v = new Video(id, user.UserId, f["videoName"], f["audioName"],
                $"http://{req.Host}/files/videos/{id}.mp4", DateTime.UtcNow.ToString("o"));
            lock (gate)
            {
                videos.Add(v);
            }
            return Ok(VideoJson(v));
        });

        app.MapGet("videobyid", (string videoid) =>
        {
            int.TryParse(videoid, out int id);
            lock (gate)
            {
                var v = videos.FirstOrDefault(x => x.Id == id);
                return v == null ? Fail(404, "Video not found") : Ok(VideoJson(v));
            }
        });

        IResult List(Func<Video, bool> which)
        {
            lock (gate)
            {
                return Ok(videos.Where(which).OrderByDescending(v => v.Id).Select(VideoJson).ToList());
            }
        }

        app.MapGet("videos/me", (HttpRequest req) =>
        {
            var user = UserOf(req);
            return user == null ? Fail(403, "No known user") : List(v => v.UserId == user.UserId);
        });

        app.MapGet("videos/top", () => List(v => true));

        app.MapGet("files/{**path}", (string path) =>
        {
            string full = Path.GetFullPath(Path.Combine(root, path ?? ""));
            if (!full.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(full))
            {
                return Results.NotFound("Not found");
            }
            string ext = Path.GetExtension(full).ToLowerInvariant();
            return Results.File(full, ext == ".mp4" ? "video/mp4" : ext == ".png" ? "image/png" : "application/octet-stream");
        });

        app.StartAsync().Wait();
        return app;
    }

    public static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        string dir = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "backend-stand-in");
        var app = Start($"http://127.0.0.1:{port}", dir);
        Console.WriteLine($"backend listening on http://127.0.0.1:{port}/");
        app.WaitForShutdown();
    }

    static bool Missing(params string[] values) => values.Any(string.IsNullOrEmpty);

    static Account NewAccount(string email, string name, string password) =>
        new Account(Guid.NewGuid().ToString("N"), name, email, password);

    static async Task Save(IFormFile file, string path)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using var s = File.Create(path);
        await file.CopyToAsync(s);
    }

    static object UserJson(Account a) => new
    {
        userId = a.UserId, name = a.Name, email = a.Email, profileImageUrl = "", token = "", phone = "", countryCode = ""
    };

    static object VideoJson(Video v) => new
    {
        videoId = v.Id, videoUrl = $"videos/{v.Id}.mp4", name = v.Name, previewUrl = $"previews/{v.Id}.png",
        sharableUrl = v.SharableUrl, audioName = v.AudioName, uploadedOn = v.UploadedOn
    };

    static IResult Ok(object result) => Results.Json(new { status = "success", result });

    static IResult Fail(int code, string message) =>
        Results.Json(new { status = "failure", statusCode = code, error = new { message } });
}
