// Stand-in for the TextureScale helper: gives blank pixels of the new size (textures hold no image here).
using UnityEngine;
public static class TextureScale {
	public static Color[] Bilinear(Texture2D tex, int newWidth, int newHeight) { return new Color[newWidth * newHeight]; }
}
