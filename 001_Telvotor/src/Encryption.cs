/*
 * Turns strings into base64 Rijndael ciphertext for several callers; each wrapper picks a key, and
 * all but password_encrypt swap '+' for '_p_' afterwards. AES_encrypt does the work and uses
 * AES_IV when no IV is given.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class Encryption {
	public static string AES_Key = "AES_KEY_PLACEHOLDER";
	public static string AES_Key2 = "kfTz7RqDjQsUdkxF8qK1+c/8luHxHSBVj0F9bw8k0iQ=";
	public static string AES_IV = "NaPDU7FEfIcsOcIRd1TJ1dxcPuvT/aTn6rJHpoAAp0U=";

	public static string password_encrypt(string password)
	{
		return AES_encrypt(password, AES_Key);
	}
	public static string login_encrypt(string user)
	{
		// The stored password hash from ZPlayerPrefs is appended after a '|||' separator, so both
		// travel in one ciphertext.
		var data = user + "|||" + ZPlayerPrefs.GetString("passwordHash");
		var encrypted = AES_encrypt(data, AES_Key2);
		return encrypted.Replace("+", "_p_");
	}
	public static string market_encrypt(string data) {
		var encrypted = AES_encrypt (data, AES_Key2);
		return encrypted.Replace("+", "_p_");
	}
	public static string userStream_encrypt(string data) {
		var encrypted = AES_encrypt (data, "W3q5aQxaQEUismWfLXjB34ZkyTESF77fhFhdVqBe6O4=", "uMQW0VKi+sdB5EQ/4EFH7VAB+wESvGX45yGWFb2AAX8=");
		return encrypted.Replace("+", "_p_");
	}


	/// <summary>
	/// The IV must decode from base64 to 32 bytes to match the 256-bit block size set below.
	/// </summary>
	public static string AES_encrypt(string Input, string key, string iv = "")
	{
		if (iv == string.Empty)
		{
			iv = AES_IV;
		}
		var aes = new RijndaelManaged();
		aes.KeySize = 256;
		aes.BlockSize = 256;
		aes.Padding = PaddingMode.PKCS7;

		aes.Key = Convert.FromBase64String (key);
		aes.IV = Convert.FromBase64String(iv);

		var encrypt = aes.CreateEncryptor (aes.Key, aes.IV);
		byte[] encryptedBytes = null;
		using (var ms = new MemoryStream ()) {
			using (var cs = new CryptoStream (ms, encrypt, CryptoStreamMode.Write)) {
				byte[] inputBytes = Encoding.UTF8.GetBytes (Input);
				cs.Write (inputBytes, 0, inputBytes.Length);
			}
			// ms is read only after the CryptoStream is disposed, which flushes the final padded
			// block.
			encryptedBytes = ms.ToArray ();
		}
		return Convert.ToBase64String (encryptedBytes);
	}
}
