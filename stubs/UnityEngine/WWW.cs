// Stand-in for the Unity engine (not a rebuild): WWW and WWWForm. Requests run in the background
// while frames go on; a coroutine that yields a WWW resumes when it is done.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient ();

		volatile bool done;
		byte[] data;
		AssetBundle bundle;

		public WWW (string url) : this (url, null, null)
		{
		}

		public WWW (string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			Task.Run (() => Fetch (postData, headers));
		}

		// The stand-in keeps no cache: every call downloads.
		public static WWW LoadFromCacheOrDownload (string url, int version)
		{
			return new WWW (url);
		}

		public string url { get; private set; }

		public bool isDone {
			get { return done; }
		}

		// Null on success, else the status line or the failure's message.
		public string error { get; private set; }

		public byte[] bytes {
			get { return data; }
		}

		public string text {
			get { return data == null ? string.Empty : Encoding.UTF8.GetString (data); }
		}

		public AssetBundle assetBundle {
			get {
				if (bundle == null && data != null) {
					bundle = AssetBundle.CreateFromMemoryImmediate (data);
				}
				return bundle;
			}
		}

		async Task Fetch (byte[] postData, Hashtable headers)
		{
			try {
				if (url.StartsWith ("file://")) {
					data = File.ReadAllBytes (url.Substring ("file://".Length));
				} else {
					HttpRequestMessage request = new HttpRequestMessage (postData == null ? HttpMethod.Get : HttpMethod.Post, url);
					if (postData != null) {
						request.Content = new ByteArrayContent (postData);
					}
					if (headers != null) {
						foreach (DictionaryEntry header in headers) {
							if (!request.Headers.TryAddWithoutValidation (header.Key.ToString (), header.Value.ToString ())) {
								request.Content.Headers.TryAddWithoutValidation (header.Key.ToString (), header.Value.ToString ());
							}
						}
					}
					using (HttpResponseMessage response = await client.SendAsync (request)) {
						if (response.IsSuccessStatusCode) {
							data = await response.Content.ReadAsByteArrayAsync ();
						} else {
							error = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
				}
			} catch (Exception e) {
				error = e.Message;
			}
			done = true;
		}
	}

	public class WWWForm
	{
		readonly StringBuilder fields = new StringBuilder ();

		public void AddField (string fieldName, string value)
		{
			if (fields.Length > 0) {
				fields.Append ('&');
			}
			fields.Append (Uri.EscapeDataString (fieldName)).Append ('=').Append (Uri.EscapeDataString (value));
		}

		public void AddField (string fieldName, int i)
		{
			AddField (fieldName, i.ToString ());
		}

		public byte[] data {
			get { return Encoding.UTF8.GetBytes (fields.ToString ()); }
		}

		public Hashtable headers {
			get { return new Hashtable {{"Content-Type", "application/x-www-form-urlencoded"}}; }
		}
	}
}
