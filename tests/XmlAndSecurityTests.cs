/*
 * Checks the named XML documents of MyXml and the hashing and cipher helpers of MySecurity and
 * ServerVerifyTool. The XML test shows that a name caches its document, so a later load under that
 * name returns the cached one, and Release drops it. The cipher tests use round trips, fixed
 * expected values and the platform Aes class, plus a comparison between the standard and URL-safe
 * Base64 forms of the same 3DES output.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Xunit;

public class XmlAndSecurityTests
{
	[Fact]
	public void NamedXmlDocuments ()
	{
		MyXml xml = new MyXml ("save");
		XmlElement root = xml.AddElement (null, "items", null);
		// Arguments after the inner text are attribute name and value pairs.
		xml.AddElement (root, "item", "sword", "id", "1", "kind", "weapon");
		xml.AddElement (root, "item", "shield", "id", "2", "kind", "armor");
		xml.AddElement (root, "odd", null, "id");
		string path = Path.GetTempFileName ();
		xml.Save (path);

		Assert.Equal ("shield", xml.GetElement ("items/item", "id", "2").InnerText);
		// Every given pair must match, and item 2 is armor, so nothing is found.
		Assert.Null (xml.GetElement ("items/item", "id", "2", "kind", "weapon"));
		// With only a name, the first element that has the attribute is returned.
		Assert.Equal ("sword", xml.GetElement ("items/item", "id").InnerText);
		Assert.False (xml.GetElement ("items/odd").HasAttributes);
		// A cached name wins over the file, which is also why "copy" loads even from the missing
		// path below.
		Assert.Same (xml, MyXml.LoadFromPath ("save", path));
		MyXml copy = MyXml.LoadFromPath ("copy", path);
		Assert.Equal ("shield", copy.GetElement ("items/item", "kind", "armor").InnerText);
		Assert.Equal ("shield", MyXml.LoadFromPath ("copy", path + ".missing").GetElement ("items/item", "kind", "armor").InnerText);
		Assert.False (copy.LoadFromString ("<broken>"));
		// The instance loaders report malformed text or a missing file by returning false.
		Assert.False (copy.LoadFromPath (path + ".missing"));
		Assert.Equal ("1", MyXml.LoadFromString ("text", "<a n='1'/>").GetElement ("a").GetAttribute ("n"));
		xml.Release ();
		Assert.NotSame (xml, MyXml.LoadFromString ("save", "<a/>"));
	}

	[Fact]
	public void HashesAndCiphers ()
	{
		byte[] hello = Encoding.UTF8.GetBytes ("hello");
		byte[] key = Encoding.ASCII.GetBytes ("0123456789abcdefghijklmn");
		byte[] encrypted, decrypted;

		Assert.Equal ("qvTGHdzF6KLavt4PO0gs2a6pQ00=", Convert.ToBase64String (MySecurity.SHA1 (hello)));
		Assert.Equal ("7/zfauXrL6LSdBbV8YTfnCWafHk=", MySecurity.HMACSHA1Base64 (Encoding.ASCII.GetBytes ("what do ya want for nothing?"), Encoding.ASCII.GetBytes ("Jefe")));
		// The argument counts hours ahead of now: TimeStamp(1) is about 3600 seconds later.
		Assert.InRange (MySecurity.TimeStamp (1) - DateTimeOffset.UtcNow.ToUnixTimeSeconds (), 3599, 3601);
		Assert.Equal (string.Empty, MySecurity.GetCheckSum (new byte[0]));
		// The checksum is HMAC-SHA1 of the current 30-second window number, keyed by the SHA1 of
		// the data.
		Assert.Equal (MySecurity.HMACSHA1Base64 (Encoding.UTF8.GetBytes ((MySecurity.TimeStamp (0) / 30).ToString ()), MySecurity.SHA1 (hello)), MySecurity.GetCheckSum (hello));

		Assert.True (MySecurity.Encrypt3DES_ECB_PKCS7 (hello, out encrypted, "0123456789abcdefghijklmn"));
		Assert.True (MySecurity.Decrypt3DES_ECB_PKCS7 (encrypted, out decrypted, key));
		Assert.Equal (hello, decrypted);
		Assert.True (MySecurity.Encrypt3DES_ECB_Zeros (hello, out encrypted, key));
		Assert.True (MySecurity.Decrypt3DES_ECB_Zeros (encrypted, out decrypted, "0123456789abcdefghijklmn"));
		// Zero padding is not stripped: the 5 bytes of "hello" fill an 8-byte block, leaving three
		// zeros.
		Assert.Equal ("hello\0\0\0", Encoding.UTF8.GetString (decrypted));
		Assert.True (MySecurity.Encrypt3DES_ECB_Zeros (Encoding.UTF8.GetBytes ("12345678rest"), out encrypted, key, 8));
		// Passing 8 to both calls brings back only the first 8 bytes, "12345678".
		Assert.True (MySecurity.Decrypt3DES_ECB_Zeros (encrypted, out decrypted, key, 8));
		Assert.Equal ("12345678", Encoding.UTF8.GetString (decrypted));
		// Null input yields false and a null output.
		Assert.False (MySecurity.Encrypt3DES_ECB_PKCS7 (null, out encrypted, key));
		Assert.Null (encrypted);

		byte[] aesKey = Encoding.ASCII.GetBytes ("0123456789abcdef");
		Assert.True (MySecurity.EncryptAES_ECB_PKCS7 (hello, out encrypted, aesKey));
		Aes aes = Aes.Create ();
		aes.Key = aesKey;
		Assert.Equal (hello, aes.DecryptEcb (encrypted, PaddingMode.PKCS7));
	}

	[Fact]
	public void ServerPayloadCiphers ()
	{
		byte[] data = Encoding.UTF8.GetBytes ("{\"gold\":10}");
		byte[] encrypted, decrypted;
		Assert.True (ServerVerifyTool.Encrypt3DES (data, out encrypted, "0123456789abcdefghijklmn"));
		Assert.True (ServerVerifyTool.Decrypt3DES (encrypted, out decrypted, "0123456789abcdefghijklmn"));
		Assert.Equal (data, decrypted);
		Assert.False (ServerVerifyTool.Decrypt3DES (new byte[0], out decrypted, "0123456789abcdefghijklmn"));

		string key = "YOUR_3DES_KEY_PLACEHOLDER";
		string text = "{\"name\":\"貓咪\",\"items\":[1,2,3],\"note\":\"??>>~~\"}";
		string standard = AndroidTripleDES.Encrypt (key, text);
		string urlSafe = ServerVerifyTool.Encrypt3DES (text, key);
		// The sample text is chosen so that standard Base64 contains '+' or '/', which makes the
		// mapping below meaningful.
		Assert.True (standard.IndexOfAny (new char[] {'+', '/'}) >= 0);
		// The URL-safe form only swaps '+' for '-' and '/' for '_'.
		Assert.Equal (standard.Replace ('+', '-').Replace ('/', '_'), urlSafe);
		Assert.Equal (text, ServerVerifyTool.Decrypt3DES (urlSafe, key));
		// Server data in the URL-safe form decodes to the same text on the client.
		Assert.Equal (text, ServerCommunicate.ServerDataTransformToClient (urlSafe));
	}
}
