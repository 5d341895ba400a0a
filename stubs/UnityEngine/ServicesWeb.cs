// Stand-in for UnityEngine.WWW and WWWForm: real HTTP (and file://) started at once in the background; forms go as multipart/form-data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW : CustomYieldInstruction, IDisposable {
		volatile bool done;
		byte[] result = new byte[0];
		string failure;

		public string url { get; }
		public bool isDone => done;
		public override bool keepWaiting => !done;
		public string error => done ? failure : null;
		public byte[] bytes => done ? result : new byte[0];
		public string text => done ? new StreamReader(new MemoryStream(result), Encoding.UTF8, true).ReadToEnd() : "";
		public Texture2D texture { get { var t = new Texture2D(8, 8); t.LoadImage(bytes); return t; } }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			this.url = url;
			Task.Run(() => Fetch(postData, headers));
		}

		void Fetch(byte[] postData, Dictionary<string, string> headers) {
			try {
				var request = WebRequest.Create(url);
				request.Proxy = null;
				if (postData != null) {
					request.Method = "POST";
					foreach (var h in headers) {
						if (h.Key == "Content-Type") request.ContentType = h.Value; else request.Headers[h.Key] = h.Value;
					}
					using (var s = request.GetRequestStream()) s.Write(postData, 0, postData.Length);
				}
				using (var response = request.GetResponse())
				using (var s = response.GetResponseStream())
				using (var m = new MemoryStream()) { s.CopyTo(m); result = m.ToArray(); }
			}
			catch (WebException e) when (e.Response is HttpWebResponse r) {
				failure = (int)r.StatusCode + " " + r.StatusDescription;
				r.Close();
			}
			catch (Exception e) { failure = e.Message; }
			done = true;
		}

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

		/// <summary>
		/// Dispose does nothing in this stub, so the background request runs on to its end; Unity's
		/// Dispose ends the WWW and any download still in progress.
		/// </summary>
		public void Dispose() { }
	}

	public class WWWForm {
		readonly List<(string name, byte[] contents, string fileName, string mimeType)> parts = new List<(string, byte[], string, string)>();
		readonly string boundary = "standin" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { parts.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\"")); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) {
			parts.Add((fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
		}

		/// <summary>
		/// This stub sends every form as multipart/form-data; Unity sends a form holding only
		/// fields as application/x-www-form-urlencoded and switches to multipart only once binary
		/// data is added.
		/// </summary>
		internal Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "multipart/form-data; boundary=" + boundary } };

		internal byte[] data {
			get {
				var m = new MemoryStream();
				void Write(string s) { var b = Encoding.UTF8.GetBytes(s); m.Write(b, 0, b.Length); }
				foreach (var p in parts) {
					Write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + p.name + "\"" + (p.fileName != null ? "; filename=\"" + p.fileName + "\"" : "")
						+ "\r\nContent-Type: " + p.mimeType + "\r\n\r\n");
					m.Write(p.contents, 0, p.contents.Length);
					Write("\r\n");
				}
				Write("--" + boundary + "--\r\n");
				return m.ToArray();
			}
		}
	}
}

// Named only in a using of the game: a namespace reaches the game's assembly only with a type
// in it, so it holds an internal placeholder.
namespace UnityEngine.Networking { class Placeholder { } }
