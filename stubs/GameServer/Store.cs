// A stand-in for the game's PHP server: its database (users, market products, shop stock) kept
// as JSON files under the data folder, and the decryption of the client's encrypted parts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class UserRecord
    {
        public int id;
        public string ssid, device, username, email = "", password, passcode;
        public string location_short = "LO", location_long = "Localhost";
        public int actions, developer_mode;
        public bool tutorial, photo;
        /// <summary>The uploaded UserData JSON with its meta merged back; "" before the first upload.</summary>
        public string gamedata = "", stats = "";
        public string token, facebookID;
        public List<string> purchases = new List<string>();

        JObject parsed; string parsedFrom;
        /// <summary>The uploaded game data, parsed (null when there is none or it is not JSON).</summary>
        public JObject Data()
        {
            if (parsedFrom != gamedata)
            {
                parsedFrom = gamedata;
                try { parsed = JObject.Parse(gamedata); } catch (Exception) { parsed = null; }
            }
            return parsed;
        }
        [JsonIgnore] public int Xp { get { return (int)Store.Number(Data(), "experience"); } }
        [JsonIgnore] public int Level { get { return Math.Max(1, (int)Store.Number(Data(), "level")); } }
    }

    public class Product
    {
        public int id, user_id, species_id, fish_id, price, utc_time, buyer_id;
        public bool bought, reported, cancelled;
        [JsonIgnore] public bool OnSale { get { return !bought && !cancelled; } }
    }

    public class Store
    {
        // Encryption.cs's development keys: market_encrypt and userStream_encrypt.
        const string MarketKey = "kfPs0MhBhDkWcnbF1hS4+e/8xxYwLSOMr9N4mk7j6nQ=", MarketIV = "NaPDU7FEfIcsOcIRd1TJ1dxcPuvT/aTn6rJHpoAAp0U=";
        const string StreamKey = "W3q5aQxaQEUismWfLXjB34ZkyTESF77fhFhdVqBe6O4=", StreamIV = "uMQW0VKi+sdB5EQ/4EFH7VAB+wESvGX45yGWFb2AAX8=";

        readonly string folder;
        readonly Random random = new Random();
        public readonly List<UserRecord> Users = new List<UserRecord>();
        public readonly List<Product> Products;
        public readonly Dictionary<int, int> Stock;
        /// <summary>One-time purchase keys: key -> "user id:kind:value" (a species or a product id).</summary>
        readonly Dictionary<string, string> keys = new Dictionary<string, string>();

        public Store(string folder, string initialStock)
        {
            this.folder = folder;
            Directory.CreateDirectory(Path.Combine(folder, "users"));
            foreach (var file in Directory.GetFiles(Path.Combine(folder, "users"), "*.json"))
                Users.Add(JsonConvert.DeserializeObject<UserRecord>(File.ReadAllText(file)));
            Products = Load("products.json", new List<Product>());
            // Shop stock per species: "id:quantity,..." in the shipped stock.txt; -1 is unlimited.
            Stock = Load("stock.json", (initialStock ?? "").Split(',').Where(s => s.Contains(':'))
                .ToDictionary(s => int.Parse(s.Split(':')[0]), s => int.Parse(s.Split(':')[1])));
        }

        T Load<T>(string name, T fallback)
        {
            string path = Path.Combine(folder, name);
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : fallback;
        }

        public void Save(UserRecord u) { File.WriteAllText(Path.Combine(folder, "users", u.id + ".json"), JsonConvert.SerializeObject(u, Formatting.Indented)); }
        public void SaveProducts() { File.WriteAllText(Path.Combine(folder, "products.json"), JsonConvert.SerializeObject(Products, Formatting.Indented)); }
        public void SaveStock() { File.WriteAllText(Path.Combine(folder, "stock.json"), JsonConvert.SerializeObject(Stock)); }

        public UserRecord BySsid(string ssid) { return string.IsNullOrEmpty(ssid) ? null : Users.FirstOrDefault(u => u.ssid == ssid); }
        public UserRecord ById(string id) { return Users.FirstOrDefault(u => u.id.ToString() == (id ?? "").Trim()); }

        public string RandomText(int length, string chars = "0123456789abcdef")
        {
            var sb = new StringBuilder();
            for (int i = 0; i < length; i++) sb.Append(chars[random.Next(chars.Length)]);
            return sb.ToString();
        }

        public string NewKey(int userId, string kind, int value)
        {
            string key = RandomText(24);
            keys[key] = userId + ":" + kind + ":" + value;
            return key;
        }

        /// <summary>Takes a one-time key given to this user for this kind: its value, or -1.</summary>
        public int UseKey(string key, int userId, string kind)
        {
            if (key == null || !keys.TryGetValue(key, out var v) || !v.StartsWith(userId + ":" + kind + ":")) return -1;
            keys.Remove(key);
            return int.Parse(v.Substring(v.LastIndexOf(':') + 1));
        }

        public static string MarketDecrypt(string text) { return Decrypt(text, MarketKey, MarketIV); }
        public static string StreamDecrypt(string text) { return Decrypt(text, StreamKey, StreamIV); }

        /// <summary>Reverses Encryption.AES_encrypt: "_p_" back to "+", Base64, Rijndael with a
        /// 256-bit block. Null when the text does not decrypt.</summary>
        static string Decrypt(string text, string key, string iv)
        {
            if (text == null) return null;
            try
            {
                byte[] bytes = Convert.FromBase64String(text.Trim().Replace("_p_", "+").Replace(' ', '+'));
                using (var aes = new RijndaelManaged { KeySize = 256, BlockSize = 256, Padding = PaddingMode.PKCS7 })
                {
                    aes.Key = Convert.FromBase64String(key);
                    aes.IV = Convert.FromBase64String(iv);
                    using (var decryptor = aes.CreateDecryptor())
                        return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
                }
            }
            catch (Exception) { return null; }
        }

        /// <summary>A field of the client's JSON, found whatever the serializer made of its name
        /// ("level", "_level", "m_level", "&lt;level&gt;k__BackingField").</summary>
        public static JToken Field(JObject o, string name)
        {
            if (o == null) return null;
            foreach (var p in o.Properties())
            {
                string n = p.Name.StartsWith("<") && p.Name.Contains(">") ? p.Name.Substring(1, p.Name.IndexOf('>') - 1) : p.Name;
                if (n.StartsWith("m_")) n = n.Substring(2);
                if (string.Equals(n.Trim('_'), name, StringComparison.OrdinalIgnoreCase)) return p.Value;
            }
            return null;
        }

        public static double Number(JObject o, string name)
        {
            var t = Field(o, name);
            return t != null && (t.Type == JTokenType.Integer || t.Type == JTokenType.Float) ? (double)t : 0;
        }
    }
}
