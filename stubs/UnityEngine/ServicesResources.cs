// Stand-in for UnityEngine.Resources, TextAsset, AssetBundle and Caching: data files from 001_Telvotor/Resources, art as blank placeholders, bundles holding the prefab the host builds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine {
	public class TextAsset : Object {
		readonly byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }
		public string text => new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
	}

	public static class Resources {
		static string rootPath;
		static Dictionary<string, string> index;
		static string indexedRoot;

		// Unity's Assets/Resources: the first 001_Telvotor/Resources above the current directory or the stand-in's folder.
		internal static string root {
			get { return rootPath ?? (rootPath = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(Path.GetDirectoryName(typeof(Resources).Assembly.Location))); }
			set { rootPath = value; }
		}

		static string FindRoot(string dir) {
			for (; dir != null; dir = Path.GetDirectoryName(dir))
				if (Directory.Exists(Path.Combine(dir, "001_Telvotor", "Resources"))) return Path.Combine(dir, "001_Telvotor", "Resources");
			return null;
		}

		// Resource paths are without extension and case-insensitive: "dir/name" -> file.
		static string Find(string path) {
			if (root == null) return null;
			if (indexedRoot != root) {
				indexedRoot = root;
				index = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				foreach (var f in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)) {
					var key = f.Substring(root.Length + 1, f.Length - root.Length - 1 - Path.GetExtension(f).Length).Replace('\\', '/');
					if (!index.ContainsKey(key)) index[key] = f;
				}
			}
			return index.TryGetValue(path, out var file) ? file : null;
		}

		static readonly string[] textFiles = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };

		// The type Unity would import a file as; a prefab (or an unknown file) cannot be built here.
		static Type FileType(string file) {
			switch (Path.GetExtension(file).ToLowerInvariant()) {
				case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": case ".gif": case ".bmp": case ".tif": case ".tiff": case ".exr": return typeof(Texture2D);
				case ".wav": case ".mp3": case ".ogg": case ".aif": case ".aiff": return typeof(AudioClip);
				case ".mat": return typeof(Material);
				case ".shader": return typeof(Shader);
				case ".guiskin": return typeof(GUISkin);
				default: return textFiles.Contains(Path.GetExtension(file).ToLowerInvariant()) ? typeof(TextAsset) : null;
			}
		}

		// Art types: asked for by type, they come back as a blank placeholder even when missing.
		static bool IsArt(Type t) => typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && !t.IsAbstract
			&& !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject) && t != typeof(TextAsset) && t != typeof(AssetBundle);

		internal static Object Placeholder(Type t, string name) {
			Object o = t == typeof(Texture2D) ? new Texture2D(8, 8)
				: t == typeof(Sprite) ? Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f))
				: t == typeof(Material) ? new Material(Shader.Find("Standard"))
				: (Object)Activator.CreateInstance(t, true);
			o.name = Path.GetFileName(name);
			return o;
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path, Type systemTypeInstance) {
			if (StandIn.prefabs.TryGetValue(path, out var prefab) && prefab)
				return systemTypeInstance.IsInstanceOfType(prefab) ? prefab : prefab.GetComponent(systemTypeInstance);
			var file = Find(path);
			var type = file == null ? null : FileType(file);
			if (type == typeof(TextAsset) && systemTypeInstance.IsAssignableFrom(type)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			if (IsArt(systemTypeInstance)) return Placeholder(systemTypeInstance, path);
			return type != null && type != typeof(TextAsset) && systemTypeInstance.IsAssignableFrom(type) ? Placeholder(type, path) : null;
		}

		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };
	}

	// A stand-in bundle file says which bundle it is ("Stand-in asset bundle "<name>"); the bundle holds one
	// prefab, named after it, which the host builds (StandIn.Prefab("AssetBundles/<name>")).
	public class AssetBundle : Object {
		public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? LoadFromMemoryAsync(File.ReadAllBytes(path)).assetBundle : null;
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) {
			var m = System.Text.RegularExpressions.Regex.Match(Encoding.UTF8.GetString(binary), "asset bundle \"([^\"]+)\"");
			return new AssetBundleCreateRequest(m.Success ? new AssetBundle { name = m.Groups[1].Value } : null);
		}
		public static void UnloadAllAssetBundles(bool unloadAllObjects) { }

		public string[] GetAllAssetNames() => new[] { name };
		public Object LoadAsset(string name) => Resources.Load("AssetBundles/" + name, typeof(GameObject));
	}

	public class AssetBundleCreateRequest : AsyncOperation {
		public AssetBundle assetBundle { get; }
		internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; isDone = true; progress = 1f; }
	}

	public static class Caching {
		public static bool ClearCache() => true;
	}
}
