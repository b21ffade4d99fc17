/*
 * Static crypto helpers over System.Security.Cryptography: SHA-1 hashing, Base64 HMAC-SHA1, a
 * time-windowed checksum, and 3DES and AES in ECB mode. Each Encrypt/Decrypt overload returns
 * false with a null output for null or empty input and otherwise forwards to Encrypt3DES_ECB,
 * Decrypt3DES_ECB or EncryptAES_ECB, differing only in padding mode, key as ASCII string or bytes,
 * and whether all of the input or just its first length bytes are transformed.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class MySecurity
{
	/// <summary>
	/// True for null or zero-length arrays; used as the guard by every encrypt and decrypt method.
	/// </summary>
	public static bool IsArrayNullOrZero<T>(T[] source)
	{
		return ((source == null) || (source.Length == 0));
	}
	
	/// <summary>
	/// Seconds since the Unix epoch, shifted by addHour hours, from UtcNow; Convert.ToInt32 rounds
	/// fractional seconds to a whole number.
	/// </summary>
	public static int  TimeStamp(float addHour)
	{
		// Its Kind is unspecified, but DateTime subtraction compares ticks only, so the result
		// counts UTC seconds.
		DateTime Jan1st1970 = new DateTime(1970, 1, 1);
		return Convert.ToInt32((DateTime.UtcNow.AddHours(addHour)-Jan1st1970).TotalSeconds);
	}
	
	public static byte[] SHA1(byte[] sourceData)
	{
		if (sourceData == null) {
			return null;
		}
		
		HashAlgorithm sha1 = new SHA1CryptoServiceProvider();
		return sha1.ComputeHash(sourceData);
	}
	
	/// <summary>
	/// Either input null gives an empty string instead of an exception.
	/// </summary>
	public static string HMACSHA1Base64(byte[] sourceBytes, byte[] keyBytes)
	{
		if (sourceBytes==null || keyBytes==null) {
			return string.Empty;
		}
		
		HMACSHA1 myHmac = new HMACSHA1();
		myHmac.Key = keyBytes;
		return Convert.ToBase64String(myHmac.ComputeHash(sourceBytes));
	}
	
	/// <summary>
	/// Keys HMAC-SHA1 with the SHA-1 of the data and signs the current 30-second window number, so
	/// the result changes every 30 seconds. Example: timestamp 1000 gives window 33, signed as the
	/// text "33"; null or empty data gives an empty string.
	/// </summary>
	public static string GetCheckSum(byte[] sourceData)
	{
		if ((sourceData == null) || (sourceData.Length == 0)) {
			return string.Empty;
		}
		
		string strTimeStampReal = string.Empty + TimeStamp(0)/30;
		return HMACSHA1Base64(System.Text.Encoding.UTF8.GetBytes(strTimeStampReal), SHA1(sourceData));
	}
	
	public static bool Encrypt3DES_ECB_PKCS7(byte[] sourceBytes, out byte[] targetBytes, string key)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		// Encoding.ASCII turns each character into one byte, non-ASCII ones into '?', so the
		// string must yield a 3DES key of 16 or 24 bytes.
		return Encrypt3DES_ECB(sourceBytes, out targetBytes, Encoding.ASCII.GetBytes(key), sourceBytes.Length, PaddingMode.PKCS7);
	}
	
	public static bool Encrypt3DES_ECB_Zeros(byte[] sourceBytes, out byte[] targetBytes, string key)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return Encrypt3DES_ECB(sourceBytes, out targetBytes, Encoding.ASCII.GetBytes(key), sourceBytes.Length, PaddingMode.Zeros);
	}
	
	/// <summary>
	/// length limits the transform to the first length bytes of sourceBytes.
	/// </summary>
	public static bool Encrypt3DES_ECB_PKCS7(byte[] sourceBytes, out byte[] targetBytes, string key, int length)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return Encrypt3DES_ECB(sourceBytes, out targetBytes, Encoding.ASCII.GetBytes(key), length, PaddingMode.PKCS7);
	}
	
	public static bool Encrypt3DES_ECB_Zeros(byte[] sourceBytes, out byte[] targetBytes, string key, int length)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return Encrypt3DES_ECB(sourceBytes, out targetBytes, Encoding.ASCII.GetBytes(key), length, PaddingMode.Zeros);
	}
	
	public static bool Encrypt3DES_ECB_PKCS7(byte[] sourceBytes, out byte[] targetBytes, byte[] keyBytes)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return Encrypt3DES_ECB(sourceBytes, out targetBytes, keyBytes, sourceBytes.Length, PaddingMode.PKCS7);
	}
	
	public static bool Encrypt3DES_ECB_Zeros(byte[] sourceBytes, out byte[] targetBytes, byte[] keyBytes)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return Encrypt3DES_ECB(sourceBytes, out targetBytes, keyBytes, sourceBytes.Length, PaddingMode.Zeros);
	}
	
	public static bool Encrypt3DES_ECB_PKCS7(byte[] sourceBytes, out byte[] targetBytes, byte[] keyBytes, int length)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return Encrypt3DES_ECB(sourceBytes, out targetBytes, keyBytes, length, PaddingMode.PKCS7);
	}
	
	public static bool Encrypt3DES_ECB_Zeros(byte[] sourceBytes, out byte[] targetBytes, byte[] keyBytes, int length)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return Encrypt3DES_ECB(sourceBytes, out targetBytes, keyBytes, length, PaddingMode.Zeros);
	}
	
	/// <summary>
	/// ECB encrypts each 8-byte block on its own; setting Key throws for sizes TripleDES rejects,
	/// and length must not exceed sourceBytes.Length. Example: 10 bytes become 16 under either
	/// mode, the last 6 bytes being 6 each under PKCS7 and 0 under Zeros.
	/// </summary>
	public static bool Encrypt3DES_ECB(byte[] sourceBytes, out byte[] targetBytes, byte[] keyBytes, int length, PaddingMode padding)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		
		TripleDESCryptoServiceProvider tripleDES = new TripleDESCryptoServiceProvider();
		tripleDES.Key = keyBytes;
		tripleDES.Mode = CipherMode.ECB;
		tripleDES.Padding = padding;

		ICryptoTransform ct = tripleDES.CreateEncryptor();
		targetBytes = ct.TransformFinalBlock(sourceBytes, 0, length);
		
		return true;
	}
	
	
	/// <summary>
	/// Reverses the matching Encrypt overload only when key and padding mode are the same.
	/// </summary>
	public static bool Decrypt3DES_ECB_PKCS7(byte[] sourceBytes, out byte[] targetBytes, string key)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return Decrypt3DES_ECB(sourceBytes, out targetBytes, Encoding.ASCII.GetBytes(key), sourceBytes.Length, PaddingMode.PKCS7);
	}
	
	public static bool Decrypt3DES_ECB_Zeros(byte[] sourceBytes, out byte[] targetBytes, string key)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return Decrypt3DES_ECB(sourceBytes, out targetBytes, Encoding.ASCII.GetBytes(key), sourceBytes.Length, PaddingMode.Zeros);
	}
	
	public static bool Decrypt3DES_ECB_PKCS7(byte[] sourceBytes, out byte[] targetBytes, string key, int length)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return Decrypt3DES_ECB(sourceBytes, out targetBytes, Encoding.ASCII.GetBytes(key), length, PaddingMode.PKCS7);
	}
	
	public static bool Decrypt3DES_ECB_Zeros(byte[] sourceBytes, out byte[] targetBytes, string key, int length)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return Decrypt3DES_ECB(sourceBytes, out targetBytes, Encoding.ASCII.GetBytes(key), length, PaddingMode.Zeros);
	}
	
	public static bool Decrypt3DES_ECB_PKCS7(byte[] sourceBytes, out byte[] targetBytes, byte[] keyBytes)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return Decrypt3DES_ECB(sourceBytes, out targetBytes, keyBytes, sourceBytes.Length, PaddingMode.PKCS7);
	}
	
	public static bool Decrypt3DES_ECB_Zeros(byte[] sourceBytes, out byte[] targetBytes, byte[] keyBytes)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return Decrypt3DES_ECB(sourceBytes, out targetBytes, keyBytes, sourceBytes.Length, PaddingMode.Zeros);
	}
	
	public static bool Decrypt3DES_ECB_PKCS7(byte[] sourceBytes, out byte[] targetBytes, byte[] keyBytes, int length)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return Decrypt3DES_ECB(sourceBytes, out targetBytes, keyBytes, length, PaddingMode.PKCS7);
	}
	
	public static bool Decrypt3DES_ECB_Zeros(byte[] sourceBytes, out byte[] targetBytes, byte[] keyBytes, int length)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return Decrypt3DES_ECB(sourceBytes, out targetBytes, keyBytes, length, PaddingMode.Zeros);
	}	
	
	/// <summary>
	/// With PKCS7 the padding is checked and removed, so a wrong key or damaged input usually
	/// throws CryptographicException; with Zeros nothing is removed and padding zeros stay in
	/// targetBytes. length must be a multiple of 8.
	/// </summary>
	public static bool Decrypt3DES_ECB(byte[] sourceBytes, out byte[] targetBytes, byte[] keyBytes, int length, PaddingMode padding)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		
		TripleDESCryptoServiceProvider tripleDES = new TripleDESCryptoServiceProvider();
		tripleDES.Key = keyBytes;
		tripleDES.Mode = CipherMode.ECB;
		tripleDES.Padding = padding;
		
		ICryptoTransform ct = tripleDES.CreateDecryptor();
		targetBytes = ct.TransformFinalBlock(sourceBytes, 0, length);
		
		return true;
	}	
	
	public static bool EncryptAES_ECB_PKCS7(byte[] sourceBytes, out byte[] targetBytes, byte[] keyBytes)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return EncryptAES_ECB(sourceBytes, out targetBytes, keyBytes, sourceBytes.Length, PaddingMode.PKCS7);
	}
	
	public static bool EncryptAES_ECB_Zeros(byte[] sourceBytes, out byte[] targetBytes, byte[] keyBytes)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return EncryptAES_ECB(sourceBytes, out targetBytes, keyBytes, sourceBytes.Length, PaddingMode.Zeros);
	}
	
	public static bool EncryptAES_ECB_PKCS7(byte[] sourceBytes, out byte[] targetBytes, byte[] keyBytes, int length)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return EncryptAES_ECB(sourceBytes, out targetBytes, keyBytes, length, PaddingMode.PKCS7);
	}
	
	public static bool EncryptAES_ECB_Zeros(byte[] sourceBytes, out byte[] targetBytes, byte[] keyBytes, int length)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		return EncryptAES_ECB(sourceBytes, out targetBytes, keyBytes, length, PaddingMode.Zeros);
	}
	
	/// <summary>
	/// RijndaelManaged keeps its default 128-bit block, which is AES; the key must be 16, 24 or 32
	/// bytes. Example: 10 bytes become one 16-byte block under either mode, while exactly 16 bytes
	/// gain a full extra block under PKCS7 and none under Zeros.
	/// </summary>
	public static bool EncryptAES_ECB(byte[] sourceBytes, out byte[] targetBytes, byte[] keyBytes, int length, PaddingMode padding)
	{
		if (IsArrayNullOrZero<byte>(sourceBytes)) {
			targetBytes = null;
			return false;
		}
		
		RijndaelManaged Crypto = new RijndaelManaged();
		Crypto.Key = keyBytes;
		Crypto.Mode = CipherMode.ECB;
		Crypto.Padding = padding;
		
		ICryptoTransform ct  = Crypto.CreateEncryptor();
		targetBytes = ct.TransformFinalBlock(sourceBytes, 0, length);
		
		return true;
	}
}
