// Stand-in for Unity's rendering: Screen, Camera, renderers, textures (blank; PNG encoding for real), sprites, materials, shaders, particles.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
namespace UnityEngine {
	public enum ScreenOrientation { LandscapeLeft = 3 }
	public static class Screen {
		public static int width = 1920, height = 1080;
		public static float dpi = 400f;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static Rect safeArea => new Rect(0, 0, width, height);
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }
	public class Camera : Behaviour {
		public int cullingMask = -1;
		public float orthographicSize = 5f, farClipPlane = 1000f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera"));
		/// <summary>
		/// The screen point is ignored: the ray always starts at the camera and points along its
		/// forward axis, unlike Unity, which aims it through that pixel.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, transform.forward);
		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		public Vector3 ViewportToWorldPoint(Vector3 p) => transform.position + transform.forward * p.z;
	}

	public enum FogMode { }
	public static class RenderSettings {
		public static Color fogColor = Color.gray, ambientSkyColor = Color.gray;
	}

	public class Renderer : Component {
		public bool enabled = true, receiveShadows = true;
		Material[] mats = { new Material(Shader.Find("Standard")) };
		public Material[] materials { get => mats; set => mats = value; }
		public Material[] sharedMaterials => mats;
		public Material material => mats.Length > 0 ? mats[0] : null;
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Sprite sprite; }

	public class Shader : Object {
		/// <summary>
		/// Any name gives a new shader, unlike Unity, which returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}
	public class Material : Object {
		public Shader shader;
		public Texture mainTexture;
		public Vector2 mainTextureScale = Vector2.one;
		public Color color = Color.white;
		public Material(Shader shader) { this.shader = shader; }
		public void SetFloat(string name, float value) { }
		public void CopyPropertiesFromMaterial(Material mat) { mainTexture = mat.mainTexture; mainTextureScale = mat.mainTextureScale; color = mat.color; }
	}

	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
	public class Texture2D : Texture {
		Color[] px;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		Color[] Pixels => px ?? (px = new Color[width * height]);
		public Color GetPixel(int x, int y) => Pixels[Wrap(x, width) + Wrap(y, height) * width];
		public void SetPixel(int x, int y, Color c) { Pixels[Wrap(x, width) + Wrap(y, height) * width] = c; }
		static int Wrap(int v, int n) => (v % n + n) % n;
		public void SetPixels(Color[] colors) { px = (Color[])colors.Clone(); }
		public bool Resize(int width, int height) { this.width = width; this.height = height; px = null; return true; }
		public void Apply() { }
		/// <summary>
		/// Copies nothing, so the texture keeps its pixels, unlike Unity, which reads them from the
		/// active render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public bool LoadImage(byte[] data) {
			// Only a PNG header is read, for width and height, leaving every pixel blank, and
			// other data returns true as well, unlike Unity, which decodes PNG or JPG pixels and
			// returns false on data it cannot load.
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P') { width = BE(data, 16); height = BE(data, 20); px = null; }
			return true;
		}
		static int BE(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
		public byte[] EncodeToPNG() {
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) { Color32 c = px == null ? new Color32() : Color32.From(px[x + y * width]); raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4); }
			}
			byte[] data = raw.ToArray();
			var z = new MemoryStream(); z.WriteByte(0x78); z.WriteByte(0x01);
			using (var d = new DeflateStream(z, CompressionMode.Compress, true)) d.Write(data, 0, data.Length);
			uint s1 = 1, s2 = 0;
			foreach (byte b in data) { s1 = (s1 + b) % 65521; s2 = (s2 + s1) % 65521; }
			Put(z, s2 << 16 | s1);
			var png = new MemoryStream(); png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			var hdr = new MemoryStream(); Put(hdr, (uint)width); Put(hdr, (uint)height); hdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", hdr.ToArray()); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Put(Stream s, uint v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4); }
		static void Chunk(Stream s, string type, byte[] body) {
			byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
			Put(s, (uint)body.Length); s.Write(t, 0, 4); s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in t.Concat(body)) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			Put(s, ~crc);
		}
	}
	public enum RenderTextureFormat { ARGB32 = 0 }
	public enum RenderTextureReadWrite { Linear = 1 }
	public class RenderTexture : Texture {
		public static RenderTexture active;
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) => new RenderTexture { width = width, height = height };
		public static void ReleaseTemporary(RenderTexture temp) { }
	}
	public static class Graphics {
		public static void Blit(Texture source, RenderTexture dest) { }
	}

	public class Sprite : Object {
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
	}

	public class ParticleSystem : Component {
		public struct MainModule { public float startSize; }
		public MainModule main => new MainModule();
		public int maxParticles = 1000;
		public void Play() { }
	}

	public struct LayerMask {
		internal int value;
		public static implicit operator int(LayerMask m) => m.value;
	}

	public enum FullScreenMovieControlMode { Hidden = 3 }
	public enum FullScreenMovieScalingMode { Fill = 3 }
	public static class Handheld {
		public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { }
	}
}

// Named only in a using of the game: a namespace reaches the game's assembly only with a type
// in it, so it holds an internal placeholder.
namespace UnityEngine.Rendering { class Placeholder { } }
