using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 3DES in ECB with zero padding over UTF-8 text, written as Base64; the cipher key is the MD5 of
/// the key text. Decrypt leaves the padding's '\0' to its callers.
/// </summary>
public class AndroidTripleDES
{
	public static string Encrypt (string key, string text)
	{
		byte[] encryptData;
		MySecurity.Encrypt3DES_ECB_Zeros (Encoding.UTF8.GetBytes (text), out encryptData, KeyBytes (key));
		return Convert.ToBase64String (encryptData);
	}

	public static string Decrypt (string key, string text)
	{
		byte[] decryptData;
		MySecurity.Decrypt3DES_ECB_Zeros (Convert.FromBase64String (text), out decryptData, KeyBytes (key));
		return Encoding.UTF8.GetString (decryptData);
	}

	private static byte[] KeyBytes (string key)
	{
		return MD5.HashData (Encoding.UTF8.GetBytes (key));
	}
}
