// A stand-in for the game's PHP server: the endpoints the client calls (accounts, saves, market,
// game shop, leaderboard, photos, logs), the game data and assets XML, and the CDN's files; also
// the outside avatar service (the default avatar) and QR code service (QRCoder draws the code).
// Every reply is computed from the request and the stored state; reply fields the game does not
// read (timezone, keychain ...) hold fixed values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;

namespace GameServer
{
    public class Reply
    {
        public int Status = 200;
        public byte[] Body;
        public string Type = "text/plain; charset=utf-8";
        public static implicit operator Reply(string text) { return new Reply { Body = Encoding.UTF8.GetBytes(text) }; }
    }

    public class Server
    {
        /// <summary>Written in the served XML where the server's own address goes.</summary>
        public const string BasePlaceholder = "{BASE}";
        const string PhotoPath = "cdn/assets/images/userphotos/";

        HttpListener listener;
        Thread thread;
        Store store;
        readonly Dictionary<string, Func<Request, Reply>> routes;

        /// <summary>"http://127.0.0.1:&lt;port&gt;/", set by Start.</summary>
        public string BaseAddress { get; private set; }
        public int Port { get; private set; }
        /// <summary>Where users, products, stock, logs and photos are kept; files here also
        /// override the shipped ones (XML/..., cdn/...).</summary>
        public string DataFolder { get; private set; }
        /// <summary>The shipped data (game data XML, assets XML, CDN files).</summary>
        public string ContentFolder { get; private set; }
        /// <summary>Receives one line per request when set.</summary>
        public Action<string> Log;

        public Server()
        {
            routes = new Dictionary<string, Func<Request, Reply>>(StringComparer.OrdinalIgnoreCase)
            {
                ["/loaduser.php"] = LoadUser,
                ["/user.php"] = UserPhp,
                ["/login.php"] = LoginPhp,
                ["/generatePasscode.php"] = GeneratePasscode,
                ["/changeusername.php"] = ChangeUsername,
                ["/tutorial.php"] = r => Note(r, u => u.tutorial = true),
                ["/getuser.php"] = r => store.ById(r.Q("userID")) is UserRecord u ? Login(u, u.gamedata, false) : "ERROR: Wrong ID",
                ["/getuserdetails.php"] = UserDetails,
                ["/debug.php"] = DebugLog,
                ["/sendphoto.php"] = SendPhoto,
                ["/userphoto.php"] = r => store.ById(r.Q("id")) is UserRecord u ? BaseAddress + PhotoPath + u.id + ".png" : "ERROR: Wrong ID",
                ["/update_notifications_token.php"] = r => Note(r, u => u.token = r.A("token")),
                ["/facebokConnect.php"] = r => Note(r, u => u.facebookID = r.A("facebookID")),
                ["/purchase.php"] = r => Note(r, u => u.purchases.Add(r.A("id") + "|" + r.A("transaction") + "|" + r.A("reciept"))),
                ["/leaderboard.php"] = r => Leaderboard(store.ById(r.Q("uid")), r.Q("f"), r.Q("page") ?? "0,15"),
                ["/XML/leaderboard.xml"] = r => Leaderboard(null, "Global", "0," + int.MaxValue),
                ["/shop.php"] = SellFish,
                ["/Shop/buyShopItem.php"] = CancelSale,
                ["/Shop/shopItemDetails.php"] = r => store.Products.FirstOrDefault(p => p.id.ToString() == r.Q("itemID") && !p.cancelled) is Product p ? Json(ProductJson(p)) : "ERROR",
                ["/Shop/shopList.php"] = ShopList,
                ["/eshopcount.php"] = r => store.Products.Count(p => p.OnSale && p.user_id.ToString() != r.Q("i")).ToString(),
                ["/Shop/buyItem.php"] = BuyItem,
                ["/Shop/buyItemKey.php"] = BuyItemKey,
                ["/Shop/buyGameStockFish.php"] = BuyStockFish,
                ["/Shop/buyGameStockFishKey.php"] = BuyStockFishKey,
                ["/Shop/gameShopFishQuantify.php"] = StockList,
                ["/create-qr-code/"] = r => new Reply { Body = new PngByteQRCode(new QRCodeGenerator().CreateQrCode(r.Q("data") ?? "", QRCodeGenerator.ECCLevel.Q)).GetGraphic(5), Type = "image/png" },
            };
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Listens on http://127.0.0.1:port/ (a free port when 0). contentFolder defaults to
        /// the "data" folder shipped beside this assembly.</summary>
        public void Start(int port, string dataFolder, string contentFolder = null)
        {
            Port = port == 0 ? FreePort() : port;
            BaseAddress = "http://127.0.0.1:" + Port + "/";
            DataFolder = Path.GetFullPath(dataFolder);
            ContentFolder = Path.GetFullPath(contentFolder ?? Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "data"));
            Directory.CreateDirectory(DataFolder);
            string stock = Find("stock.txt");
            store = new Store(DataFolder, stock == null ? "" : File.ReadAllText(stock));
            listener = new HttpListener();
            listener.Prefixes.Add(BaseAddress);
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Stop();
            listener.Close();
            thread.Join(5000);
            listener = null;
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { if (listener.IsListening) continue; return; }
                Reply reply;
                try
                {
                    var r = Request.Read(ctx.Request);
                    reply = routes.TryGetValue(r.Path, out var route) ? route(r) : StaticFile(r.Path);
                }
                catch (Exception e) { reply = new Reply { Status = 500, Body = Encoding.UTF8.GetBytes(e.ToString()) }; }
                Log?.Invoke(ctx.Request.HttpMethod + " " + ctx.Request.RawUrl + " -> " + reply.Status + " (" + reply.Body.Length + " bytes)");
                try
                {
                    ctx.Response.StatusCode = reply.Status;
                    ctx.Response.ContentType = reply.Type;
                    ctx.Response.ContentLength64 = reply.Body.Length;
                    ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                    ctx.Response.Close();
                }
                catch (Exception) { }
            }
        }

        static Reply Json(object o) { return new Reply { Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o)), Type = "application/json" }; }
        static Reply Xml(XElement e) { return new Reply { Body = Encoding.UTF8.GetBytes(e.ToString()), Type = "text/xml; charset=utf-8" }; }
        static JObject Parse(string json) { try { return JObject.Parse(json); } catch (Exception) { return null; } }
        static int Int(JObject o, string name) { try { return o?[name] == null ? -1 : (int)o[name]; } catch (Exception) { return -1; } }
        static int Now() { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        static bool Same(string a, string b) { return string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase); }

        // ---------- files: game data XML, assets XML, CDN ----------

        /// <summary>A file of the data folder, else of the shipped data; null when neither has it.</summary>
        string Find(string relative)
        {
            foreach (var root in new[] { DataFolder, ContentFolder })
            {
                string full = Path.GetFullPath(Path.Combine(root, relative));
                if (full.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(full)) return full;
            }
            return null;
        }

        Reply StaticFile(string path)
        {
            string rel = path.TrimStart('/');
            string file = (rel.StartsWith("XML/") || rel.StartsWith("cdn/")) && !rel.Contains("..") ? Find(rel) : null;
            if (file == null && (rel.StartsWith(PhotoPath) || rel.StartsWith("avatars/"))) file = Find(PhotoPath + "default.png");
            if (file == null) return new Reply { Status = 404, Body = Encoding.UTF8.GetBytes("Not found: " + path) };
            byte[] body = File.ReadAllBytes(file);
            if (file.EndsWith(".xml"))
                return new Reply { Body = Encoding.UTF8.GetBytes(File.ReadAllText(file).Replace(BasePlaceholder, BaseAddress)), Type = "text/xml; charset=utf-8" };
            return new Reply { Body = body, Type = file.EndsWith(".png") ? "image/png" : "application/octet-stream" };
        }

        /// <summary>Species id -> shop price, from the game data XML being served.</summary>
        Dictionary<int, int> Species()
        {
            string file = Find("XML/AppDataAndroid2.xml");
            var animals = file == null ? null : XDocument.Load(file).Root.Element("Animals");
            return animals == null ? new Dictionary<int, int>() :
                animals.Elements("animal").ToDictionary(a => (int)a.Element("id"), a => (int?)a.Element("shop")?.Element("price") ?? 0);
        }

        // ---------- accounts ----------

        Reply LoadUser(Request r)
        {
            string device = r.Q("device") ?? "";
            if (Store.StreamDecrypt(r.A("key")) != "oceantest" + device) return Json(new { callback = "WrongKey" });
            var old = store.Users.LastOrDefault(u => u.device == device);
            if (old != null && r.Q("p") != "1")
                return Json(new { callback = "DeviceAlreadyUsed", ssid = old.ssid, id = old.id, username = old.username });
            var user = new UserRecord { id = store.Users.Count == 0 ? 1 : store.Users.Max(u => u.id) + 1, ssid = store.RandomText(32), device = device };
            user.password = store.RandomText(8, "abcdefghijkmnpqrstuvwxyz23456789");
            user.username = "Diver" + user.id;
            while (store.Users.Any(u => Same(u.username, user.username))) user.username += store.RandomText(1, "0123456789");
            store.Users.Add(user);
            store.Save(user);
            return Json(new
            {
                callback = "NewUser", ssid = user.ssid, id = user.id, username = user.username,
                location_short = user.location_short, location_long = user.location_long, city = user.location_long,
                timezone = "UTC", actions_count = user.actions, picture = user.photo ? "1" : "0", password = user.password,
                keychain = "", wordpress_id = "", selledFishID = "", developer_mode = user.developer_mode,
            });
        }

        /// <summary>Log in by session, or (data=sent) store the upload: parts data (UserData with
        /// meta null), meta and stats.</summary>
        Reply UserPhp(Request r)
        {
            var user = store.BySsid(r.Q("ssid"));
            if (user == null) return "ERROR: Wrong SSID";
            int.TryParse(r.Q("actions"), out int actions);
            if (r.Q("data") == "sent")
            {
                string data = r.F("data");
                if (string.IsNullOrEmpty(data)) return "ERROR: No data";
                var o = Parse(data);
                var meta = Parse(r.F("meta") ?? "");
                if (o != null && meta != null) o[Store.Field(o, "meta") is JToken t ? ((JProperty)t.Parent).Name : "meta"] = meta;
                user.gamedata = o != null ? o.ToString(Formatting.None) : data;
                user.stats = r.F("stats") ?? user.stats;
                user.actions = actions;
                store.Save(user);
                return "ok";
            }
            string gamedata = user.gamedata == "" || actions > user.actions ? "outdated" : actions == user.actions ? "ok" : user.gamedata;
            return Login(user, gamedata);
        }

        /// <summary>LoginUserBySessionJSON. For another player (getuser.php) the session, password
        /// and sales stay out.</summary>
        Reply Login(UserRecord user, string gamedata, bool self = true)
        {
            string sell = "";
            if (self)
            {
                var sold = store.Products.Where(p => p.user_id == user.id && p.bought && !p.reported).ToList();
                sell = string.Join(",", sold.Select(p => p.fish_id + "|" + p.price));
                sold.ForEach(p => p.reported = true);
                if (sold.Count > 0) store.SaveProducts();
            }
            var data = user.Data();
            return Json(new
            {
                callback = "Success", id = user.id.ToString(), ssid = self ? user.ssid : "", username = user.username,
                user_email = user.email, keychain_key = "", heartsCount = (int)Store.Number(data, "heartsCount"),
                pearlsCount = (int)Store.Number(data, "pearlsCount"), ranking = Ranked().IndexOf(user) + 1,
                picture = user.photo ? "1" : "0", password = self ? user.password : "null", sell, gamedata, developer_mode = user.developer_mode,
            });
        }

        Reply LoginPhp(Request r)
        {
            string passcode = r.A("passcode"), name = r.A("username");
            UserRecord user = null;
            if (!string.IsNullOrEmpty(passcode))
                user = store.Users.FirstOrDefault(u => u.passcode == passcode.Trim() || u.ssid == passcode.Trim());
            else if (!string.IsNullOrEmpty(name))
                user = store.Users.FirstOrDefault(u => Same(u.username, name) && u.password == r.A("password"));
            if (user == null) return Json(new { callback = "WrongLogin" });
            if (user.gamedata == "") return Json(new { callback = "NoSavedGame" });
            if (!string.IsNullOrEmpty(r.A("device"))) { user.device = r.A("device"); store.Save(user); }
            return Login(user, user.gamedata);
        }

        Reply GeneratePasscode(Request r)
        {
            var user = store.BySsid(r.Q("ssid"));
            if (user == null) return Json(new { callback = "Error" });
            do user.passcode = store.RandomText(8, "ABCDEFGHJKLMNPQRSTUVWXYZ23456789");
            while (store.Users.Any(u => u != user && u.passcode == user.passcode));
            store.Save(user);
            return Json(new { callback = "Success", passcode = user.passcode });
        }

        Reply ChangeUsername(Request r)
        {
            var user = store.BySsid(r.Q("ssid"));
            if (user == null) return "ERROR: Wrong SSID";
            string name = (r.Q("username") ?? "").Trim();
            if (name == "" || store.Users.Any(u => u != user && Same(u.username, name))) return "Taken";
            user.username = name;
            store.Save(user);
            return "ok";
        }

        /// <summary>Stores what a small form sends (session in the query or the form).</summary>
        Reply Note(Request r, Action<UserRecord> apply)
        {
            var user = store.BySsid(r.A("ssid"));
            if (user == null) return "ERROR: Wrong SSID";
            apply(user);
            store.Save(user);
            return "ok";
        }

        Reply UserDetails(Request r)
        {
            var user = store.ById(r.Q("id"));
            if (user == null) return Json(new { callback = "Error" });
            return Json(new
            {
                callback = "Success", costum_picture = user.photo ? "1" : "0", xp = user.Xp, user_name = user.username, level = user.Level,
                loc_code = user.location_short, loc_city = user.location_long, loc_region = user.location_long,
            });
        }

        Reply DebugLog(Request r)
        {
            var user = store.BySsid(r.Q("ssid"));
            string dir = Path.Combine(DataFolder, "logs");
            Directory.CreateDirectory(dir);
            int id = Directory.GetFiles(dir, "*.txt").Length + 1;
            File.WriteAllText(Path.Combine(dir, id + ".txt"), "user: " + (user == null ? "?" : user.id.ToString()) + ", actions: " + r.Q("actions") + "\n" + r.F("data"));
            return id.ToString();
        }

        Reply SendPhoto(Request r)
        {
            var user = store.BySsid(r.Q("ssid"));
            if (user == null) return "ERROR: Wrong SSID";
            if (!r.Form.TryGetValue("image", out var image) || image.Length == 0) return "ERROR: No image";
            string dir = Path.Combine(DataFolder, PhotoPath);
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, user.id + ".png"), image);
            File.WriteAllBytes(Path.Combine(dir, "small_" + user.id + ".png"), image);
            user.photo = true;
            store.Save(user);
            return "ok";
        }

        List<UserRecord> Ranked() { return store.Users.OrderByDescending(u => u.Xp).ThenBy(u => u.id).ToList(); }

        /// <summary>&lt;Leaderboard&gt; of ranks from..to-1 (page "from,to") by xp; Country and Local
        /// keep the players of the asking player's country or city.</summary>
        Reply Leaderboard(UserRecord me, string filter, string page)
        {
            var list = Ranked().Where(u => filter == "Country" ? me != null && u.location_short == me.location_short
                : filter == "Local" ? me != null && u.location_long == me.location_long : true).ToList();
            var range = page.Split(',');
            int from = Math.Max(0, int.Parse(range[0])), to = range.Length > 1 ? int.Parse(range[1]) : from + 15;
            var users = new XElement("Users");
            for (int i = from; i < Math.Min(to, list.Count); i++)
            {
                var u = list[i];
                users.Add(new XElement("user", new XElement("rank", i + 1), new XElement("user_id", u.id), new XElement("costum_picture", u.photo ? 1 : 0),
                    new XElement("user_name", u.username), new XElement("xp", u.Xp), new XElement("level", u.Level),
                    new XElement("location", u.location_long), new XElement("flag", u.location_short)));
            }
            return Xml(new XElement("Leaderboard", new XElement("userRankID", me == null ? 0 : list.IndexOf(me) + 1), users));
        }

        // ---------- player market ----------

        static object ProductJson(Product p)
        {
            return new { id = p.id, user_id = p.user_id, species_id = p.species_id, price = p.price, bought = p.bought, utc_time = p.utc_time };
        }

        /// <summary>shop.php: data = market_encrypt(JSONSellFishStream) -> the new product id.</summary>
        Reply SellFish(Request r)
        {
            var s = Parse(Store.MarketDecrypt(r.F("data")));
            var user = store.BySsid((string)s?["ssid"]);
            int species = Int(s, "speciesID"), fish = Int(s, "fishID"), price = Int(s, "price");
            if (user == null || !Species().ContainsKey(species) || fish < 0 || price <= 0
                || store.Products.Any(p => p.user_id == user.id && p.fish_id == fish && p.OnSale)) return "ERROR";
            var product = new Product
            {
                id = store.Products.Count == 0 ? 1 : store.Products.Max(p => p.id) + 1,
                user_id = user.id, species_id = species, fish_id = fish, price = price, utc_time = Now(),
            };
            store.Products.Add(product);
            store.SaveProducts();
            return product.id.ToString();
        }

        /// <summary>buyShopItem.php: the seller takes its own unsold product off the market (its id
        /// is not reused).</summary>
        Reply CancelSale(Request r)
        {
            var user = store.BySsid(r.Q("ssid"));
            int id = Int(Parse(Store.MarketDecrypt(r.F("data"))), "id");
            var product = store.Products.FirstOrDefault(p => p.id == id && p.OnSale && user != null && p.user_id == user.id);
            if (product == null) return "ERROR";
            product.cancelled = true;
            store.SaveProducts();
            return "OK " + id;
        }

        Reply ShopList(Request r)
        {
            if (!int.TryParse(r.Q("n"), out int n) || n <= 0) n = 15;
            var products = store.Products.Where(p => p.OnSale && p.user_id.ToString() != r.Q("userID"))
                .OrderByDescending(p => p.id).Take(n).Select(ProductJson).ToArray();
            return Json(new { callback = "Success", products, count = products.Length });
        }

        /// <summary>buyItem.php: array = userStream_encrypt({statement = hearts, purchase = product
        /// id}) -> a one-time key for buyItemKey.php.</summary>
        Reply BuyItem(Request r)
        {
            var user = store.BySsid(r.Q("ssid"));
            var s = Parse(Store.StreamDecrypt(r.F("array")));
            int id = Int(s, "purchase");
            var product = store.Products.FirstOrDefault(p => p.id == id && p.OnSale);
            if (user == null || product == null || product.user_id == user.id || Int(s, "statement") < product.price) return "Error";
            return store.NewKey(user.id, "product", product.id);
        }

        Reply BuyItemKey(Request r)
        {
            var user = store.BySsid(r.Q("ssid"));
            int id = user == null ? -1 : store.UseKey((string)Parse(Store.StreamDecrypt(r.F("array")))?["purchase"], user.id, "product");
            var product = store.Products.FirstOrDefault(p => p.id == id && p.OnSale);
            if (product == null) return "Error";
            product.bought = true;
            product.buyer_id = user.id;
            store.SaveProducts();
            return product.id.ToString();
        }

        // ---------- game shop ----------

        int StockOf(int species) { return store.Stock.TryGetValue(species, out int q) ? q : -1; }

        /// <summary>buyGameStockFish.php: array = userStream_encrypt({statement = balance, purchase =
        /// species id}) -> a one-time key, when the balance covers the price and the species is in stock.</summary>
        Reply BuyStockFish(Request r)
        {
            var user = store.BySsid(r.Q("ssid"));
            var s = Parse(Store.StreamDecrypt(r.F("array")));
            int species = Int(s, "purchase");
            if (user == null || !Species().TryGetValue(species, out int price) || Int(s, "statement") < price || StockOf(species) == 0) return "Error";
            return store.NewKey(user.id, "fish", species);
        }

        Reply BuyStockFishKey(Request r)
        {
            var user = store.BySsid(r.Q("ssid"));
            int species = user == null ? -1 : store.UseKey((string)Parse(Store.StreamDecrypt(r.F("array")))?["purchase"], user.id, "fish");
            if (species < 0) return "Error";
            if (StockOf(species) > 0) { store.Stock[species]--; store.SaveStock(); }
            return species.ToString();
        }

        Reply StockList(Request r)
        {
            var species = Species();
            return species.Count == 0 ? "error" : string.Concat(species.Keys.OrderBy(k => k).Select(k => k + ":" + StockOf(k) + ","));
        }
    }
}
