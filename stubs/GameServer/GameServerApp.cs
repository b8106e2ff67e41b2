// Stand-in for the game's two servers (the play server of NetworkConfig and the users API of
// NewNetworkConfig), written from the game's callers in src/. Loopback only; all state is in memory.
// Payments and purchase checks answer unpaid/invalid: only a test's own in-process call (MarkPaid,
// MarkTokenValid) changes that.
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

public sealed class GameServerApp : IDisposable
{
    public sealed class User
    {
        public string Id, Token, Device, InviteCode, Email, Backup, InvitedBy;
        public int PendingGift;
        public List<string> UsedGifts = new List<string>();
    }

    public sealed class Payment
    {
        public string UserId, ItemId;
        public bool Paid, Delivered;
    }

    public sealed class GiftCode
    {
        public string code, version, message;
        public int coin;
    }

    // The game's coin packs (item id, store sku, coins, price), as its store catalogue lists them.
    const string PackTable = "item_0 amirza_coin_2000t 420 2000;item_2 amirza_coin_5000t 1280 5000;item_3 amirza_coin_10000t 2700 10000;" +
        "item_4 amirza_coin_20000t 5800 20000;item_6 amirza_coin_50000t 15100 50000;item_7 amirza_coin_100000t 30400 100000;" +
        "item_8 amirza_coin_spo_30000t 10100 30000;item_9 amirza_coin_spo_7000t 1680 7000;item_10 amirza_coin_spo_75000t 32000 75000;" +
        "item_11 amirza_coin_spo_14000t 6050 14000;item_13 amirza_coin_spo_16000t 7500 16000;item_14 amirza_coin_ono_4000t 1536 4000;" +
        "item_15 amirza_coin_ono_17000t 6200 17000;item_16 amirza_coin_ono_35000t 11650 35000;item_17 amirza_coin_ono_75000t 24300 75000;" +
        "item_18 amirza_coin_ono_86000t 27400 86000;item_20 amirza_coin_ono_8500t 2450 8500;item_test amirzaTest_coin_100t 5 100";
    static readonly string[][] Packs = PackTable.Split(';').Select(x => x.Split(' ')).ToArray();

    static readonly JsonSerializerOptions JsonOpt = new JsonSerializerOptions
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        IncludeFields = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
    };

    readonly object sync = new object();
    readonly WebApplication app;
    readonly IConfiguration cfg;
    readonly string dataDir;
    readonly List<User> users = new List<User>();
    readonly List<Payment> payments = new List<Payment>();
    readonly List<string> requests = new List<string>();
    readonly HashSet<string> validTokens = new HashSet<string>();
    readonly Dictionary<string, string> codes = new Dictionary<string, string>();
    readonly List<GiftCode> giftCodes;
    readonly Random rnd = new Random();

    public string Url { get; private set; }
    public IReadOnlyList<string> Requests { get { lock (sync) return requests.ToList(); } }
    public IReadOnlyList<User> Users { get { lock (sync) return users.ToList(); } }

    /// <summary>Starts listening on url (loopback only; port 0 picks a free port) and returns once it listens.
    /// settings are command-line style: "--iapStatus", "0", "--expired", "1.7", ...</summary>
    public static GameServerApp Start(string url, params string[] settings)
    {
        return new GameServerApp(url, settings ?? new string[0]);
    }

    GameServerApp(string url, string[] settings)
    {
        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = settings });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        cfg = builder.Configuration;
        url = url ?? cfg["urls"] ?? "http://127.0.0.1:5080";
        foreach (var u in url.Split(';'))
        {
            var host = new Uri(u).Host.Trim('[', ']');
            if (host != "localhost" && !(IPAddress.TryParse(host, out var ip) && IPAddress.IsLoopback(ip)))
                throw new ArgumentException("The server stand-in listens on loopback addresses only: " + u);
        }
        builder.WebHost.UseUrls(url);
        dataDir = cfg["data"] ?? DataDir();
        giftCodes = JsonSerializer.Deserialize<List<GiftCode>>(File.ReadAllText(Path.Combine(dataDir, "giftcodes.json")), JsonOpt);
        app = builder.Build();
        app.Run(Serve);
        app.StartAsync().GetAwaiter().GetResult();
        Url = app.Urls.First();
    }

    static string DataDir([CallerFilePath] string source = "")
    {
        // Beside the built server when its data files were copied there, else beside this source file.
        return Directory.Exists(Path.Combine(AppContext.BaseDirectory, "bundle")) ? AppContext.BaseDirectory : Path.GetDirectoryName(source);
    }

    /// <summary>Marks the user's pending payments (of itemId, if given) paid; with none pending and an
    /// itemId, records a paid one. Returns how many were marked.</summary>
    public int MarkPaid(string userId, string itemId = null)
    {
        lock (sync)
        {
            var list = payments.Where(p => p.UserId == userId && !p.Paid && (itemId == null || p.ItemId == itemId)).ToList();
            list.ForEach(p => p.Paid = true);
            if (list.Count == 0 && itemId != null)
            {
                payments.Add(new Payment { UserId = userId, ItemId = itemId, Paid = true });
                return 1;
            }
            return list.Count;
        }
    }

    /// <summary>Makes iapChecker.php answer this purchase token as valid.</summary>
    public void MarkTokenValid(string purchaseToken)
    {
        lock (sync) validTokens.Add(purchaseToken);
    }

    /// <summary>The last code "mailed" to this address, or null.</summary>
    public string MailedCode(string email)
    {
        lock (sync) return codes.TryGetValue("login:" + email, out var c) || codes.TryGetValue("link:" + email, out c) ? c : null;
    }

    public void WaitForShutdown() { app.WaitForShutdown(); }

    public void Stop()
    {
        app.StopAsync().GetAwaiter().GetResult();
    }

    public void Dispose()
    {
        Stop();
        ((IDisposable)app).Dispose();
    }

    sealed class Req
    {
        public IQueryCollection Query;
        public IFormCollection Form;
        public string Token;
        public string[] All(string key)
        {
            var v = new List<string>();
            if (Form != null) v.AddRange(Form[key]);
            v.AddRange(Query[key]);
            return v.ToArray();
        }
        public string this[string key] { get { return All(key).FirstOrDefault(); } }
    }

    sealed class Reply
    {
        public int Code = 200;
        public string Type = "application/json; charset=utf-8";
        public byte[] Body;
    }

    async Task Serve(HttpContext ctx)
    {
        var http = ctx.Request;
        var auth = (string)http.Headers.Authorization;
        var r = new Req
        {
            Query = http.Query,
            Form = http.HasFormContentType ? await http.ReadFormAsync() : null,
            Token = auth != null && auth.StartsWith("Bearer ") && auth.Length > 7 ? auth.Substring(7).Trim() : null
        };
        Reply reply;
        lock (sync)
        {
            requests.Add(http.Method + " " + http.Path.Value);
            reply = Handle(http.Path.Value, r);
        }
        ctx.Response.StatusCode = reply.Code;
        ctx.Response.ContentType = reply.Type;
        await ctx.Response.Body.WriteAsync(reply.Body);
    }

    static Reply Json(int code, object body)
    {
        return new Reply { Code = code, Body = JsonSerializer.SerializeToUtf8Bytes(body, JsonOpt) };
    }

    // Users API failure: HTTP code with a ResponseErrorClass body.
    static Reply Err(int code, string message, int messageCode = 0)
    {
        return Json(code, new { message, error_code = code, error_message_code = messageCode });
    }

    // Play server reply envelope, read as ServerResponseClass<T>.
    static Reply Env(bool status, object result)
    {
        return Json(200, new { Status = status, Result = result });
    }

    static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

    int Setting(string key, int def) { return int.TryParse(cfg[key], out var v) ? v : def; }

    string[] List(string key, char sep = ',')
    {
        return (cfg[key] ?? "").Split(sep, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    }

    Reply Handle(string path, Req r)
    {
        User u = r.Token == null ? null : users.Find(x => x.Token == r.Token);
        if (path.StartsWith("/users/") && r.Token != null && u == null)
            return Err(403, "unknown token");
        string device = r["device_id"], email = r["email_address"];
        switch (path)
        {
            case "/users/app/init":
                if (u == null)
                {
                    // An unregistered device: the server's account for this device (restore offer), a
                    // legacy user migrated to a new account, or no user at all.
                    u = ByDevice(device);
                    if (u == null && r["old_user_id"] != null)
                        return Json(200, StartReply(r, NewUser(r), true, 0));
                    return Json(200, StartReply(r, u, false, 0, true));
                }
                int gift = u.PendingGift;
                u.PendingGift = 0;
                return Json(200, StartReply(r, u, false, gift));

            case "/users/accounts/pre_register":
            case "/users/accounts":
                {
                    // A registered legacy profile sends its own old invite code first; an inviter's code follows it.
                    var invite = (r["old_user_id"] != null ? r.All("invite_code").Skip(1) : r.All("invite_code")).FirstOrDefault();
                    var known = ByDevice(device);
                    if (path == "/users/accounts/pre_register" && known != null)
                        return Json(200, Info(known, false, 0, true));
                    User inviter = null;
                    if (!string.IsNullOrEmpty(invite) && (inviter = users.Find(x => x.InviteCode == invite.ToLower())) == null)
                        return Err(400, "invalid invite code");
                    var nu = NewUser(r);
                    int g = 0;
                    if (inviter != null)
                    {
                        g = Setting("inviteGift", 100);
                        nu.InvitedBy = inviter.Id;
                        inviter.PendingGift += g;
                    }
                    return Json(200, Info(nu, true, g));
                }

            case "/users/accounts/backups":
                u = u ?? ByDevice(device);
                return u == null ? Err(404, "no account for this device") : Json(200, Info(u, false, 0, true));

            case "/users/accounts/save-backup":
                if (u == null) return Err(403, "not signed in");
                u.Backup = r["backup"];
                return Json(200, "saved");

            case "/users/auth/emailVerify":
                if (u == null) return Err(403, "not signed in");
                if (!IsEmail(email)) return Err(400, "malformed e-mail address");
                if (users.Any(x => x != u && x.Email == email)) return Err(403, "e-mail address in use");
                Mail("link:", email, u.Id);
                return Json(200, "code sent");

            case "/users/auth/emailVerify/otpVerify":
                if (u == null) return Err(403, "not signed in");
                if (!codes.TryGetValue("link:" + email, out var expect) || expect != r["code"] || codes["owner:" + email] != u.Id)
                    return Err(403, "wrong code");
                codes.Remove("link:" + email);
                int coin = u.Email == null ? Setting("emailGift", 100) : 0;
                u.Email = email;
                return Json(200, new { coin });

            case "/users/auth/otp":
                if (!IsEmail(email)) return Err(400, "malformed e-mail address");
                if (!users.Any(x => x.Email == email)) return Err(404, "no account with this e-mail address");
                Mail("login:", email, null);
                return Json(200, "code sent");

            case "/users/auth/otp/verify":
                {
                    if (!codes.TryGetValue("login:" + email, out var c) || c != r["code"]) return Err(403, "wrong code");
                    codes.Remove("login:" + email);
                    var acc = users.Find(x => x.Email == email);
                    // Signing in moves the account to this device; the old device's token stops working.
                    acc.Device = device;
                    acc.Token = Guid.NewGuid().ToString("N");
                    return Json(200, Info(acc, false, 0, true));
                }

            case "/app/play/1/cafeBazaar/clientConfig.php":
                // Called through NewServerAccess, so the body is the StartReqClass itself.
                return Json(200, StartReply(r, null, false, 0));

            case "/app/play/1/cafeBazaar/iapChecker.php":
                {
                    var token = r["to"];
                    var pack = Packs.FirstOrDefault(p => p[1] == r["pr"]);
                    return Env(true, new { IsValid = validTokens.Contains(token), Amount = pack == null ? 0 : int.Parse(pack[2]), Token = token });
                }

            case "/app/play/1/payment/request.php":
                if (r["order"] == "buy")
                {
                    var buyer = users.Find(x => x.Id == r["ui"]);
                    if (buyer == null)
                        return Page(404, "Unknown user.");
                    payments.Add(new Payment { UserId = buyer.Id, ItemId = r["itemId"] });
                    return Page(200, "Payment " + payments.Count + " for " + r["itemId"] + " is pending (payment stand-in: nothing is charged).");
                }
                if (r["order"] == "verify")
                {
                    var paid = payments.Where(p => p.UserId == r["uid"] && p.Paid && !p.Delivered).ToList();
                    if (paid.Count == 0)
                        return Env(false, new { coin = 0, status = 0 });
                    paid.ForEach(p => p.Delivered = true);
                    return Env(true, new { coin = paid.Sum(p => Coins(p.ItemId)), status = 1 });
                }
                return Env(false, null);

            case "/app/play/1/cafeBazaar/dcGame.php":
                {
                    // Today's challenge: five level ids that change with the (UTC) day.
                    long day = Now() / 86400;
                    return Env(true, new { Ts = Now(), stps = Enumerable.Range(0, 5).Select(i => 1 + (int)((day * 7 + i * 3) % 40)).ToList() });
                }
        }
        if (path.StartsWith("/users/accounts/gifts/"))
        {
            if (u == null) return Err(403, "not signed in");
            var code = Uri.UnescapeDataString(path.Substring("/users/accounts/gifts/".Length));
            var gc = giftCodes.Find(x => string.Equals(x.code, code, StringComparison.OrdinalIgnoreCase));
            if (gc == null) return Err(404, "unknown gift code");
            if (u.UsedGifts.Contains(gc.code)) return Err(403, "gift code already used", 2);
            if (!string.IsNullOrEmpty(gc.version) && gc.version != r["ver"]) return Err(403, "gift code of another version", 3);
            u.UsedGifts.Add(gc.code);
            return Json(200, new { gc.message, gc.coin });
        }
        if (path.StartsWith("/app/play/bundle/"))
        {
            var root = Path.GetFullPath(Path.Combine(dataDir, "bundle"));
            var file = Path.GetFullPath(Path.Combine(root, path.Substring("/app/play/bundle/".Length)));
            if (file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file))
                return new Reply { Type = "application/octet-stream", Body = File.ReadAllBytes(file) };
        }
        return new Reply { Code = 404, Type = "text/plain", Body = Encoding.UTF8.GetBytes("not found") };
    }

    static Reply Page(int code, string text)
    {
        return new Reply { Code = code, Type = "text/html; charset=utf-8", Body = Encoding.UTF8.GetBytes("<html><body><p>" + WebUtility.HtmlEncode(text) + "</p></body></html>") };
    }

    static bool IsEmail(string s)
    {
        return s != null && Regex.IsMatch(s, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }

    static int Coins(string itemId)
    {
        var pack = Packs.FirstOrDefault(p => p[0] == itemId);
        return pack == null ? 0 : int.Parse(pack[2]);
    }

    void Mail(string kind, string email, string owner)
    {
        var code = rnd.Next(100000, 1000000).ToString();
        codes[kind + email] = code;
        if (owner != null) codes["owner:" + email] = owner;
        Console.WriteLine("[mail] to " + email + ": code " + code);
    }

    User ByDevice(string device)
    {
        return device == null ? null : users.FindLast(x => x.Device == device);
    }

    User NewUser(Req r)
    {
        string code;
        do code = new string(Enumerable.Range(0, 6).Select(_ => "abcdefghijkmnpqrstuvwxyz23456789"[rnd.Next(32)]).ToArray());
        while (users.Any(x => x.InviteCode == code));
        var u = new User
        {
            Id = Guid.NewGuid().ToString("N").Substring(0, 24),
            Token = Guid.NewGuid().ToString("N"),
            Device = r["device_id"],
            InviteCode = code
        };
        users.Add(u);
        return u;
    }

    // The invites in cycles of five steps; every step is reported as new (temp_step), with its coins.
    object InviteSteps(int invites)
    {
        var cycle = Enumerable.Range(0, invites / 5 + 1).Select(c => Math.Min(5, invites - 5 * c))
            .Select(step => new { step, temp_step = step, gift = step * Setting("inviteGift", 100) }).ToList();
        return new { cycle, stop = false };
    }

    // UserInfoResponseModel
    object Info(User u, bool isNew, int gift, bool withBackup = false)
    {
        return new
        {
            _id = u.Id,
            invitation_code = u.InviteCode,
            invitation_count = users.Count(x => x.InvitedBy == u.Id),
            current_device = u.Device,
            email_address = u.Email,
            invite_coin_gifts = gift,
            token = u.Token,
            is_new = isNew,
            has_backup = u.Backup != null,
            is_suspend = false,
            backup = withBackup ? u.Backup : null,
            email_profile = u.Email != null,
            vas_invite_status = InviteSteps(users.Count(x => x.InvitedBy == u.Id)),
            offers = isNew ? Offer(cfg["newUserOffer"], 5, 0) : null
        };
    }

    // SpecialOfferClass for a pack item id; ty is the PurchaseTypeEnum value, et the expiry (a duration
    // for the new-user offer), ln the reminders' lead times (an hour and ten minutes before the end).
    object Offer(string item, int ty, long now)
    {
        var pack = Packs.FirstOrDefault(p => p[0] == item);
        if (pack == null) return null;
        return new
        {
            oid = item,
            sku = pack[1],
            id = item,
            et = now + Setting("offerMinutes", 60) * 60,
            cc = pack[2],
            pr = pack[3],
            ty,
            ln = new[] { 3600, 600 },
            ot = pack[1].Contains("_spo_") ? 1 : 0
        };
    }

    // StartReqClass: the reply of app/init and clientConfig.php.
    object StartReply(Req r, User u, bool isNew, int gift, bool asKnownDevice = false)
    {
        long ts = Now();
        string ver = r["ver"];
        bool force = ver != null && List("forceExpired").Contains(ver);
        bool expired = force || ver != null && List("expired").Contains(ver);
        int limit = Setting("adsLimit", 5), period = Setting("adsPeriod", 3600);
        Func<string, string, object> opt = (kind, n) => n == "bi"
            ? new { st = 1, cnt = limit, tf = period, id = "zone_" + kind + "_" + n, et = (double)ts + 86400 }
            : (object)new { st = 1, cnt = limit, tf = period, id = "zone_" + kind + "_" + n };
        var discount = List("discount").Select(x => x.Split(':')).Select(x => new { id = int.Parse(x[0]), np = int.Parse(x[1]), op = int.Parse(x[2]) }).ToList();
        var vers = List("discountVers").ToList();
        if (vers.Count == 0 && ver != null) vers.Add(ver);
        var offer = Offer(cfg["offer"], 3, ts);
        var msgs = List("msg", '|').Select(m => new { Message = m }).ToList();
        var camp = List("campaign", '|');
        return new
        {
            ts = (double)ts,
            ui = u == null ? null : Info(u, isNew, gift, asKnownDevice),
            exp = new { exp = expired, inf = expired ? new { IsForce = force ? 1 : 0, Definition = cfg["expiredText"] ?? "نسخه جدید بازی منتشر شده است. لطفا بازی را به روز کنید." } : null },
            iapStatus = Setting("iapStatus", 1),
            ads = new
            {
                stg = new
                {
                    vid = "gm el dr elc".Split(' ').ToDictionary(n => n, n => opt("vid", n)),
                    navbn = "ba mg gm el es sh ma bi st_el st_gm st_es st_sh elc st_elc inlvlc cmnu".Split(' ').ToDictionary(n => n, n => opt("navbn", n))
                },
                tp = 1
            },
            partner = new { dokan = new { st = 0, cnt = 0, tf = 0, id = "dokan" } },
            di = discount.Count == 0 ? null : new { et = (double)ts + Setting("discountMinutes", 60) * 60, of = discount, vers },
            so = offer == null ? null : new[] { offer },
            msg = msgs.Count == 0 ? null : msgs,
            ca = camp.Length < 2 ? null : new { id = camp[0], msg = new { Message = camp[1] } }
        };
    }
}
