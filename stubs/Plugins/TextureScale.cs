// Stand-in for the TextureScale helper: scales a texture's pixels to a new size, bilinearly.
using UnityEngine;
public static class TextureScale {
	// Corner pixels land on corner pixels; each new pixel blends the four source pixels around it.
	public static Color[] Bilinear(Texture2D tex, int newWidth, int newHeight) {
		var pixels = new Color[newWidth * newHeight];
		float stepX = newWidth > 1 ? (tex.width - 1f) / (newWidth - 1) : 0, stepY = newHeight > 1 ? (tex.height - 1f) / (newHeight - 1) : 0;
		for (int y = 0; y < newHeight; y++) {
			for (int x = 0; x < newWidth; x++) {
				float u = x * stepX, v = y * stepY;
				int x0 = (int)u, y0 = (int)v, x1 = Mathf.Min(x0 + 1, tex.width - 1), y1 = Mathf.Min(y0 + 1, tex.height - 1);
				pixels[x + y * newWidth] = Color.Lerp(Color.Lerp(tex.GetPixel(x0, y0), tex.GetPixel(x1, y0), u - x0), Color.Lerp(tex.GetPixel(x0, y1), tex.GetPixel(x1, y1), u - x0), v - y0);
			}
		}
		return pixels;
	}
}
