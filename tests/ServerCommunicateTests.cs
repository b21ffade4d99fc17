/*
 * Drives ServerCommunicate against a local test server, a refused port or a listener that never
 * answers, by queuing login requests through Create and pumping frames with FrameLoop.RunUntil
 * until a condition holds or a time limit runs out. Exception handlers are registered once in the
 * static constructor and write into a shared static list, which each new test instance clears.
 * Replies land in a per-instance list through the callback that Create passes in. Dispose clears
 * the send queue so that requests left over from one test do not reach the next.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using LitJson;
using UnityEngine;
using Xunit;

public class ServerCommunicateTests : EngineTest
{
	/// <summary>
	/// Static because the handlers that fill it are registered once per type, so the instance
	/// constructor must clear it for each test.
	/// </summary>
	static readonly List<string> exceptions = new List<string> ();
	readonly List<string> replies = new List<string> ();

	static ServerCommunicateTests ()
	{
		// The lambdas prefix the message with the key, except for codes 7 and 8, whose message is
		// stored as passed, for example "code : 7".
		ServerCommunicate.AddException ("ConnectError", "None", s => exceptions.Add ("ConnectError " + s));
		ServerCommunicate.AddException ("LongTimeNoRequest", "None", s => exceptions.Add ("LongTimeNoRequest " + s));
		ServerCommunicate.AddException ("7", "ClearSend", s => exceptions.Add (s));
		ServerCommunicate.AddException ("8", "ReSend", s => exceptions.Add (s));
		ServerCommunicate.AddException ("TimeUp", "None", s => exceptions.Add ("TimeUp " + s));
	}

	public ServerCommunicateTests ()
	{
		exceptions.Clear ();
		// Tests that need a refused or silent endpoint overwrite this URL before they queue
		// anything.
		PlayerPrefs.SetString ("URL", TestServer.Url);
	}

	public override void Dispose ()
	{
		ServerCommunicate.ClearSendInfo ();
		base.Dispose ();
	}

	void Create (string name, Hashtable data, bool immediately)
	{
		// Every request goes to URL.Login, and the callback stores the raw reply string.
		ServerCommunicate.CreateCommunicate (name, ServerCommunicate.URL.Login, data, immediately, s => replies.Add (s));
	}

	static string Data (string reply, string key)
	{
		// The tests read back the fields they sent from the reply's "data" object.
		return JsonMapper.ToObject (reply) ["data"] [key].ToString ();
	}

	[Fact]
	public void QueuedRequestsAreAnsweredInOrder ()
	{
		using (ConsoleCapture console = new ConsoleCapture ()) {
			Create ("first", new Hashtable {{"user", "cat"}}, false);
			Create ("second", new Hashtable {{"user", "dog"}}, true);

			Assert.True (ServerCommunicate.HaveSend ());
			// The 10 is the limit given to RunUntil; the assertion fails if both replies have not
			// arrived by then.
			Assert.True (FrameLoop.RunUntil (() => replies.Count == 2, 10));
			Assert.Contains ("POST /look/login user-agent: FS2/1.4.2 (" + SystemInfo.operatingSystem + "; TW; " + SystemInfo.deviceModel + ")", console.Text);
		}
		Assert.Equal ("cat", Data (replies [0], "user"));
		Assert.Equal ("dog", Data (replies [1], "user"));
		Assert.False (ServerCommunicate.HaveSend ());
	}

	[Fact]
	public void TokenOfAReplyRewritesTheQueuedRequests ()
	{
		Create ("login", new Hashtable {{"token", "fresh"}}, false);
		Create ("profile", new Hashtable {{"token", "stale"}}, true);

		Assert.True (FrameLoop.RunUntil (() => replies.Count == 2, 10));
		// The second request was queued with "stale" but comes back with "fresh", so the token in
		// the first reply rewrote the queued data.
		Assert.Equal ("fresh", Data (replies [1], "token"));

		// Sent with "fresh", then changed: the reply's token is the new one, also for the request
		// that a ReSend code puts back.
		Hashtable resent = new Hashtable {{"token", "fresh"}, {"code", 8}};
		Create ("resent", resent, true);
		resent ["token"] = "stale";
		Assert.True (FrameLoop.RunUntil (() => exceptions.Count == 1, 10));
		Assert.Equal ("fresh", resent ["token"]);
	}

	[Fact]
	public void RegisteredCodesClearOrResendTheQueue ()
	{
		Create ("cleared", new Hashtable {{"code", 7}}, false);
		Create ("dropped", new Hashtable {{"user", "cat"}}, true);
		Assert.True (FrameLoop.RunUntil (() => exceptions.Count == 1, 10));
		// The extra 0.3 wait shows that "dropped" is never sent after code 7 clears the queue.
		FrameLoop.RunUntil (() => false, 0.3f);
		Assert.Equal (new[] {"code : 7"}, exceptions);
		Assert.False (ServerCommunicate.HaveSend ());

		Hashtable again = new Hashtable {{"user", "again"}, {"code", 8}};
		Create ("again", again, true);
		Create ("behind", new Hashtable {{"user", "behind"}}, false);
		Assert.True (FrameLoop.RunUntil (() => exceptions.Count == 2, 10));
		Assert.True (ServerCommunicate.HaveSend ());
		// The resend picks up this removal, so the request that was put back now succeeds.
		again.Remove ("code");
		// ReSendData returns true while something is queued, and false once ClearSendInfo has
		// emptied the queue.
		Assert.True (ServerCommunicate.ReSendData ());
		Assert.True (FrameLoop.RunUntil (() => replies.Count == 2, 10));
		FrameLoop.RunUntil (() => false, 0.3f);
		// The resent request is answered before the one queued behind it.
		Assert.Equal (new[] {"again", "behind"}, replies.ConvertAll (r => Data (r, "user")));

		ServerCommunicate.ClearSendInfo ();
		Assert.False (ServerCommunicate.HaveSend ());
		Assert.False (ServerCommunicate.ReSendData ());
	}

	[Fact]
	public void RefusedConnectionIsAConnectError ()
	{
		PlayerPrefs.SetString ("URL", "http://127.0.0.1:" + TestServer.FreePort () + "/");
		Create ("refused", new Hashtable (), true);

		Assert.True (FrameLoop.RunUntil (() => exceptions.Count == 1, 10));
		Assert.Equal ("ConnectError network", exceptions [0]);

		// Resending after a connect error tries again, fails the same way, and produces no reply.
		Assert.True (ServerCommunicate.ReSendData ());
		Assert.True (FrameLoop.RunUntil (() => exceptions.Count == 2, 10));
		Assert.Equal ("ConnectError network", exceptions [1]);
		Assert.Empty (replies);
	}

	[Fact]
	public void TimeUpLetsTheQueueGoOn ()
	{
		TcpListener silent = new TcpListener (IPAddress.Loopback, 0);
		silent.Start ();
		PlayerPrefs.SetString ("URL", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/");
		Create ("silent", new Hashtable (), true);
		// The engine starts the wait by its name; a short one stands for the 120 seconds.
		ServerCommunicate.instance.StartCoroutine ("WaitCheck", new object[] {"silent", 0.2f});
		Assert.True (FrameLoop.RunUntil (() => exceptions.Contains ("TimeUp Connect Time up"), 5));

		PlayerPrefs.SetString ("URL", TestServer.Url);
		Create ("next", new Hashtable {{"user", "cat"}}, true);
		// After TimeUp, a request to a working server is still answered, so the queue is not
		// blocked.
		Assert.True (FrameLoop.RunUntil (() => replies.Count == 1, 10));
		silent.Stop ();
	}

	[Fact]
	public async Task SilentServerIsNoticedAfterTenSeconds ()
	{
		TcpListener silent = new TcpListener (IPAddress.Loopback, 0);
		silent.Start ();
		// The connection is accepted but never answered, so the request stalls.
		Task<TcpClient> accepted = silent.AcceptTcpClientAsync ();
		PlayerPrefs.SetString ("URL", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/");
		Create ("silent", new Hashtable (), true);

		// No exception arrives within 9, but one does within the next 3, which places the notice
		// near ten.
		Assert.False (FrameLoop.RunUntil (() => exceptions.Count > 0, 9));
		Assert.True (FrameLoop.RunUntil (() => exceptions.Count > 0, 3));
		Assert.Equal ("LongTimeNoRequest Connect long time", exceptions [0]);

		(await accepted).Close ();
		silent.Stop ();
		Assert.True (FrameLoop.RunUntil (() => exceptions.Count == 3, 5));
		Assert.Equal (new[] {"LongTimeNoRequest Connect long time", "LongTimeNoRequest cancel", "ConnectError network"}, exceptions);
	}
}
