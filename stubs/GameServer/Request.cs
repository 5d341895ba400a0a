// A stand-in for the game's PHP server: reads a request the way PHP fills $_GET, $_POST and
// $_FILES (query string, multipart/form-data or application/x-www-form-urlencoded body).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace GameServer
{
    public class Request
    {
        /// <summary>The path with repeated slashes collapsed, e.g. "/Shop/shopList.php".</summary>
        public string Path;
        /// <summary>
        /// Keys here match whatever their case, while PHP's $_GET and $_POST keys are
        /// case-sensitive, so a name that differs only in case still finds its value in this stub.
        /// </summary>
        public readonly Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Form fields and file parts alike, by name.</summary>
        public readonly Dictionary<string, byte[]> Form = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public string Q(string name) { return Query.TryGetValue(name, out var v) ? v : null; }
        public string F(string name) { return Form.TryGetValue(name, out var v) ? Encoding.UTF8.GetString(v) : null; }
        /// <summary>A form field, else a query parameter of that name.</summary>
        public string A(string name) { return F(name) ?? Q(name); }

        public static Request Read(HttpListenerRequest http)
        {
            var r = new Request();
            string raw = http.RawUrl ?? "/";
            int q = raw.IndexOf('?');
            r.Path = Regex.Replace(Uri.UnescapeDataString(q < 0 ? raw : raw.Substring(0, q)), "/{2,}", "/");
            if (q >= 0) foreach (var kv in UrlEncoded(raw.Substring(q + 1))) r.Query[kv.Key] = kv.Value;

            byte[] body;
            using (var ms = new MemoryStream()) { http.InputStream.CopyTo(ms); body = ms.ToArray(); }
            string type = http.ContentType ?? "";
            var boundary = Regex.Match(type, "boundary=\"?([^\";]+)\"?");
            if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && boundary.Success)
                Multipart(body, boundary.Groups[1].Value, r.Form);
            else if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
                foreach (var kv in UrlEncoded(Encoding.UTF8.GetString(body))) r.Form[kv.Key] = Encoding.UTF8.GetBytes(kv.Value);
            return r;
        }

        /// <summary>
        /// Names are kept exactly as sent, whereas PHP turns dots and spaces in a name into
        /// underscores and reads a name ending in [] as an array.
        /// </summary>
        static IEnumerable<KeyValuePair<string, string>> UrlEncoded(string text)
        {
            foreach (var pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string k = eq < 0 ? pair : pair.Substring(0, eq), v = eq < 0 ? "" : pair.Substring(eq + 1);
                yield return new KeyValuePair<string, string>(Decode(k), Decode(v));
            }
        }

        static string Decode(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

        /// <summary>Splits the body at "--boundary" lines; each part's name comes from its
        /// Content-Disposition header and its bytes are kept as sent.</summary>
        static void Multipart(byte[] body, string boundary, Dictionary<string, byte[]> form)
        {
            byte[] delimiter = Encoding.ASCII.GetBytes("\r\n--" + boundary);
            // A leading CRLF lets the first boundary be found like the others.
            byte[] data = new byte[body.Length + 2];
            data[0] = (byte)'\r'; data[1] = (byte)'\n';
            Buffer.BlockCopy(body, 0, data, 2, body.Length);
            int pos = IndexOf(data, delimiter, 0);
            while (pos >= 0)
            {
                int start = pos + delimiter.Length;
                if (start + 1 < data.Length && data[start] == '-' && data[start + 1] == '-') break;
                int headersEnd = IndexOf(data, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headersEnd < 0) break;
                int next = IndexOf(data, delimiter, headersEnd + 4);
                if (next < 0) break;
                string headers = Encoding.UTF8.GetString(data, start, headersEnd - start);
                var name = Regex.Match(headers, "name=\"([^\"]*)\"");
                if (name.Success)
                {
                    var bytes = new byte[next - headersEnd - 4];
                    Buffer.BlockCopy(data, headersEnd + 4, bytes, 0, bytes.Length);
                    form[name.Groups[1].Value] = bytes;
                }
                pos = next;
            }
        }

        static int IndexOf(byte[] data, byte[] find, int from)
        {
            for (int i = from; i <= data.Length - find.Length; i++)
            {
                int j = 0;
                while (j < find.Length && data[i + j] == find[j]) j++;
                if (j == find.Length) return i;
            }
            return -1;
        }
    }
}
