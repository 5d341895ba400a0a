/*
 * Encrypts text with AES-128 in CBC mode with PKCS7 padding and returns it as Base64, and crops
 * textures to a fixed size. SquereTexture2D scales the input so its shorter side matches the
 * target, writes the scaled pixels back into the input itself, then copies a centred width by
 * height window into a new texture, optionally turned a quarter.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class Utilites : MonoBehaviour {

	public static string encryptdata(string text, string key, string iv)
	{

		////This is an encryption technique that is used for plain text.

		var plaintextbytes = Encoding.UTF8.GetBytes (text);

		AesCryptoServiceProvider cryptic = new AesCryptoServiceProvider ();

		cryptic.BlockSize = 128;
		cryptic.KeySize = 128;
		// The UTF-8 bytes of key and iv must be valid AES lengths (iv exactly 16 bytes), or these
		// setters throw.
		cryptic.Key = Encoding.UTF8.GetBytes (key);
		cryptic.IV = Encoding.UTF8.GetBytes (iv);
		cryptic.Padding = PaddingMode.PKCS7;
		cryptic.Mode = CipherMode.CBC;

		ICryptoTransform cipher = cryptic.CreateEncryptor (cryptic.Key, cryptic.IV);

		byte[] cipherbyte = cipher.TransformFinalBlock (plaintextbytes, 0, plaintextbytes.Length);
		cipher.Dispose ();

		return Convert.ToBase64String (cipherbyte);
	}

	//****************************************************************** Texture resizer

	static float Lerp(float s, float e, float t) { return s + (e-s)*t; }
	static float Blerp(float c00, float c10, float c01, float c11, float tx, float ty) { return Lerp (Lerp (c00, c10, tx), Lerp (c01, c11, tx), ty); }

	public static Texture2D SquereTexture2D(Texture2D input, int width = 250, int height = 250, bool rotate = false)
	{

		bool isWide = input.width >= input.height;


		float aspectRatio = isWide ? (float)input.width / (float)input.height : (float)input.height / (float)input.width;

		Debug.Log (aspectRatio);


		Vector2 NewSize;
		if (isWide) {
			// A 500x250 input with the default 250x250 target has aspect ratio 2, giving a new
			// size of 500x250.
			NewSize = new Vector2 (height * aspectRatio, height);
		} else {
			NewSize = new Vector2 (width, width * aspectRatio);
		}


		Color[] scaledPixels = TextureScale.Bilinear (input, Mathf.RoundToInt(NewSize.x),Mathf.RoundToInt(NewSize.y));



		// The caller's texture is resized and overwritten here.
		input.Resize (Mathf.RoundToInt(NewSize.x), Mathf.RoundToInt(NewSize.y));

		input.SetPixels (scaledPixels);


		isWide = input.width >= input.height;


		aspectRatio = isWide ? (float)input.width / (float)input.height : (float)input.height / (float)input.width;


		Texture2D result = new Texture2D (width, height);



		int offestX = 0;
		int offestY = 0;

		if (isWide) {
			// For the 500x250 case, (500-250)/2 gives an offset of 125; the integer division runs
			// before rounding.
			offestX = Mathf.RoundToInt((input.width - width) / 2);
		} else {
			offestY = Mathf.RoundToInt((input.height - height) / 2);
		}

	
		if(!rotate)
		{
			for (int i = 0; i < width; i++) 
			{
				for (int j = 0; j < height; j++) 
				{
					result.SetPixel (i, j, input.GetPixel (i+offestX, j+offestY));
				}
			}
		}
		else
		{
			for (int i = 0; i < width; i++) 
			{
				for (int j = 0; j < height; j++) 
				{
					result.SetPixel (j, width-1-i, input.GetPixel (i+offestX, j+offestY));
				}
			}
		}


		// Without Apply the SetPixel changes are not uploaded to the GPU.
		result.Apply ();



		return result;
	}

}
