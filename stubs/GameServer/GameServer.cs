// Stand-in for the game's server (not rebuilt): a console program on 127.0.0.1.
// Usage: GameServer <port> [folder]
// A POST's form field "s" is decrypted and answered {"code": <the request's "code", else 0>,
// "data": <the request>}, encrypted and written URL-safe. A GET serves the file of that path from
// the folder, honouring "Range: bytes=N-". Each request is printed.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public static class GameServer
{
	// The placeholders that the game's requests and replies are encrypted with.
	const string RequestKey = "YOUR_3DES_KEY_PLACEHOLDER";
	const string ReplyKey = "YOUR_3DES_KEY_PLACEHOLDER";

	public static void Main (string[] args)
	{
		Start (int.Parse (args [0]), args.Length > 1 ? args [1] : ".");
		Thread.Sleep (Timeout.Infinite);
	}

	// Listens before it returns, then answers on a background thread.
	public static void Start (int port, string folder)
	{
		HttpListener listener = new HttpListener ();
		listener.Prefixes.Add ("http://127.0.0.1:" + port + "/");
		listener.Start ();
		Console.WriteLine ("GameServer on http://127.0.0.1:" + port + "/ serving " + Path.GetFullPath (folder));
		new Thread (() => {
			while (true) {
				HttpListenerContext context = listener.GetContext ();
				try {
					if (context.Request.HttpMethod == "POST") {
						Answer (context);
					} else {
						Serve (context, folder);
					}
				} catch (Exception e) {
					Console.WriteLine ("GameServer error: " + e.Message);
					context.Response.StatusCode = 500;
				}
				context.Response.Close ();
			}
		}) {IsBackground = true}.Start ();
	}

	static void Answer (HttpListenerContext context)
	{
		string s = string.Empty;
		foreach (string field in new StreamReader (context.Request.InputStream).ReadToEnd ().Split ('&')) {
			string[] pair = field.Split ('=', 2);
			if (pair.Length == 2 && WebUtility.UrlDecode (pair [0]) == "s") {
				s = WebUtility.UrlDecode (pair [1]);
			}
		}
		string json = Encoding.UTF8.GetString (Cipher (RequestKey).DecryptEcb (Convert.FromBase64String (s.Replace ('-', '+').Replace ('_', '/')), PaddingMode.Zeros)).TrimEnd ('\0');
		Console.WriteLine ("POST " + context.Request.Url.AbsolutePath + " user-agent: " + context.Request.UserAgent + " " + json);

		JsonNode request = JsonNode.Parse (json);
		JsonNode code = request is JsonObject && request ["code"] != null ? request ["code"].DeepClone () : JsonValue.Create (0);
		string reply = new JsonObject {["code"] = code, ["data"] = request}.ToJsonString ();
		byte[] encrypted = Cipher (ReplyKey).EncryptEcb (Encoding.UTF8.GetBytes (reply), PaddingMode.Zeros);
		Write (context.Response, Encoding.UTF8.GetBytes (Convert.ToBase64String (encrypted).Replace ('+', '-').Replace ('/', '_')));
	}

	static void Serve (HttpListenerContext context, string folder)
	{
		string path = Path.Combine (folder, WebUtility.UrlDecode (context.Request.Url.AbsolutePath).TrimStart ('/'));
		string range = context.Request.Headers ["Range"];
		Console.WriteLine ("GET " + context.Request.Url.AbsolutePath + (range != null ? " " + range : string.Empty));
		if (!File.Exists (path)) {
			context.Response.StatusCode = 404;
			return;
		}
		byte[] file = File.ReadAllBytes (path);
		int from = 0;
		if (range != null && range.StartsWith ("bytes=") && range.EndsWith ("-")) {
			from = int.Parse (range.Substring (6, range.Length - 7));
			context.Response.StatusCode = 206;
			context.Response.AddHeader ("Content-Range", "bytes " + from + "-" + (file.Length - 1) + "/" + file.Length);
		}
		Write (context.Response, file [from..]);
	}

	static void Write (HttpListenerResponse response, byte[] body)
	{
		response.ContentLength64 = body.Length;
		response.OutputStream.Write (body, 0, body.Length);
	}

	static TripleDES Cipher (string key)
	{
		// Two-key 3DES, its key the MD5 of the key text, written out as K1 K2 K1.
		byte[] hash = MD5.HashData (Encoding.UTF8.GetBytes (key));
		TripleDES cipher = TripleDES.Create ();
		cipher.Key = [.. hash, .. hash [..8]];
		return cipher;
	}
}
