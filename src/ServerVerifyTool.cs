/*
 * Wraps Triple DES for server traffic. The byte overloads run TripleDESCryptoServiceProvider in
 * ECB mode with PKCS7 padding, and the string overloads delegate to AndroidTripleDES and swap
 * characters around it.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.Cryptography;

public class ServerVerifyTool : MonoBehaviour
{
	public ServerVerifyTool()
	{

	}
    public static bool Encrypt3DES(byte[] orgData, out byte[] encryptData, string key)
    {
        // Null or empty input returns false with a null output.
        if (orgData == null || orgData.Length == 0)
        {
            encryptData = null;
            return false;
        }

        TripleDESCryptoServiceProvider provider = new TripleDESCryptoServiceProvider();
        // The key is the UTF-8 bytes of the string; TripleDES accepts only 16- or 24-byte keys and
        // throws on other lengths.
        provider.Key = System.Text.Encoding.UTF8.GetBytes(key);
        provider.Mode = CipherMode.ECB;
        provider.Padding = PaddingMode.PKCS7;

        ICryptoTransform encryptor = provider.CreateEncryptor();

        encryptData = encryptor.TransformFinalBlock(orgData, 0, orgData.Length);

        return true;
    }

    public static bool Decrypt3DES(byte[] encryptData, out byte[] decryptData, string key)
    {
        if (encryptData == null || encryptData.Length == 0)
        {
            decryptData = null;
            return false;
        }

        TripleDESCryptoServiceProvider provider = new TripleDESCryptoServiceProvider();
        provider.Key = System.Text.Encoding.UTF8.GetBytes(key);
        provider.Mode = CipherMode.ECB;
        provider.Padding = PaddingMode.PKCS7;

        ICryptoTransform decryptor = provider.CreateDecryptor();

        decryptData = decryptor.TransformFinalBlock(encryptData, 0, encryptData.Length);

        return true;
    }

    public static string Encrypt3DES(string strString, string key)
	{
		string strRet = AndroidTripleDES.Encrypt(key, strString);
		// Replaces '+' with '-' and '/' with '_'; Decrypt3DES reverses both before decrypting, so
		// the two methods must change together.
		strRet = strRet.Replace("+", "-");
		strRet = strRet.Replace("/", "_");

		return strRet;
	}

	public static string Decrypt3DES(string strString, string key)
	{
		strString = strString.Replace("-", "+");
		strString = strString.Replace("_", "/");

		string strRet = AndroidTripleDES.Decrypt(key, strString);

		return strRet.Replace("\0", string.Empty);
	}
}
