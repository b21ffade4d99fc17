/*
 * Exercises SCDownloader and MyAssetBundle against the local test server and files on disk. Serve
 * puts a file into the server's folder and deletes any finished or partial copy in
 * persistentDataPath, so a download starts from nothing. Download starts a download and steps
 * frames until it stops. The bundle tests build zips with Bundle.Zip and check several things:
 * assets are found by entry name without extension, versions and dependencies are tracked, and a
 * finish callback comes within the same call when the bundle is already loaded, or after some
 * frames when it must be fetched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;
using Xunit;

public class AssetTests : EngineTest
{
	/// <summary>
	/// 6000 bytes: 3000 'x' then 3000 'y'. A resumed download that joined the wrong ranges would
	/// not match this.
	/// </summary>
	static readonly byte[] content = Encoding.UTF8.GetBytes (new string ('x', 3000) + new string ('y', 3000));

	static string Serve (string name, byte[] data)
	{
		File.WriteAllBytes (Path.Combine (TestServer.Folder, name), data);
		// The downloader resumes from a .downloadtemp file, so leftovers from an earlier run must
		// go.
		File.Delete (Path.Combine (Application.persistentDataPath, name));
		File.Delete (Path.Combine (Application.persistentDataPath, name + ".downloadtemp"));
		return TestServer.Url + name;
	}

	static SCDownloader Download (string url, string name)
	{
		SCDownloader downloader = new SCDownloader ();
		downloader.StartDownloadFile (url, name);
		// Ten seconds of frames at most; the test fails if the download is still running then.
		Assert.True (FrameLoop.RunUntil (() => !downloader.bDownloading, 10));
		return downloader;
	}

	[Fact]
	public void DownloadsAWholeFile ()
	{
		SCDownloader downloader = Download (Serve ("whole.bin", content), "whole.bin");

		Assert.True (downloader.bDownloadComplete);
		Assert.Equal (1f, downloader.fDownloadPercent);
		Assert.Equal (content, File.ReadAllBytes (Path.Combine (Application.persistentDataPath, "whole.bin")));
	}

	[Fact]
	public void ResumesADownloadTemp ()
	{
		string url = Serve ("resume.bin", content);
		string path = Path.Combine (Application.persistentDataPath, "resume.bin");
		// A partial file holding the first 2000 bytes, all 'x'. The downloader must fetch the
		// remaining 4000, append them, and delete the temp file once the download is whole.
		File.WriteAllBytes (path + ".downloadtemp", content [..2000]);
		SCDownloader downloader = Download (url, "resume.bin");

		Assert.True (downloader.bDownloadComplete);
		Assert.Equal (content, File.ReadAllBytes (path));
		Assert.False (File.Exists (path + ".downloadtemp"));
	}

	[Fact]
	public void DownloadsAFileOfUnknownLength ()
	{
		// A one-shot listener on a free port answers a single request with a chunked body, which
		// has no Content-Length. The downloader must finish without knowing the size ahead of
		// time.
		HttpListener listener = new HttpListener ();
		string url = "http://127.0.0.1:" + TestServer.FreePort () + "/";
		listener.Prefixes.Add (url);
		listener.Start ();
		listener.GetContextAsync ().ContinueWith (task => {
			task.Result.Response.SendChunked = true;
			task.Result.Response.OutputStream.Write (content);
			task.Result.Response.Close ();
		});
		string path = Path.Combine (Application.persistentDataPath, "chunked.bin");
		File.Delete (path);
		File.Delete (path + ".downloadtemp");
		SCDownloader downloader = Download (url + "chunked.bin", "chunked.bin");
		// Stopped only after the download, because the listener must stay up to answer it.
		listener.Stop ();

		Assert.True (downloader.bDownloadComplete);
		Assert.Equal (content, File.ReadAllBytes (path));
	}

	[Fact]
	public void MissingFileEndsWithAnError ()
	{
		SCDownloader downloader = Download (TestServer.Url + "missing.bin", "missing.bin");

		Assert.False (downloader.bDownloadComplete);
		// The server's 404 status shows in the error text, and no file is left at the destination.
		Assert.Contains ("404", downloader.strError);
		Assert.False (File.Exists (Path.Combine (Application.persistentDataPath, "missing.bin")));
	}

	[Fact]
	public void SetDownloadsABundleOnAPlayer ()
	{
		Application.platform = RuntimePlatform.Android;
		string url = Serve ("ui.zip", Bundle.Zip ("title.txt", "Hello", "body.txt", "World"));
		List<string> finished = new List<string> ();
		// The first callback gets the bundle name when loading starts and the second when it is
		// done.
		MyAssetBundle.Set ("ui.zip", url, 1, name => finished.Add ("start " + name), name => finished.Add (name));

		Assert.True (FrameLoop.RunUntil (() => finished.Count == 2, 15));
		Assert.Equal (new[] {"start ui.zip", "ui.zip"}, finished);
		// Assets are named by their zip entry without the extension. The one-argument Load finds
		// title without being told the bundle.
		Assert.Equal ("World", Bundle.Text (MyAssetBundle.Load<TextAsset> ("ui.zip", "body")));
		Assert.Equal ("Hello", Bundle.Text (MyAssetBundle.Load<TextAsset> ("title")));
		// A bundle that is already loaded is not fetched again: the finish callback runs inside
		// this call with finished, as the next line checks without stepping frames.
		MyAssetBundle.SetList (new[] {"ui.zip"}, new[] {url}, new[] {1}, null, name => finished.Add ("listed " + name));
		Assert.Equal ("listed finished", finished [2]);
		MyAssetBundle.DelDownLoad ("ui.zip");
		// DelDownLoad removes the downloaded file from persistentDataPath.
		Assert.False (File.Exists (Path.Combine (Application.persistentDataPath, "ui.zip")));
	}

	[Fact]
	public void SetListLoadsVersionedBundles ()
	{
		string a = Serve ("a.zip", Bundle.Zip ("map.txt", "Map", "town.txt", "Town"));
		string b = Serve ("b.zip", Bundle.Zip ("hero.txt", "Hero"));
		List<string> finished = new List<string> ();
		// Bundles are registered under the names passed here, listA and listB, not under their
		// file names.
		MyAssetBundle.SetList (new[] {"listA", "listB"}, new[] {a, b}, new[] {1, 2}, null, name => finished.Add (name));

		Assert.True (FrameLoop.RunUntil (() => finished.Contains ("finished"), 10));
		Assert.True (MyAssetBundle.IsLoad ("listA") && MyAssetBundle.IsLoad ("listB"));
		// Each entry is name,version. The check passes only when the named bundle is loaded at
		// that version, so a different version or an unknown name gives false.
		Assert.True (MyAssetBundle.CheckABVersion (new[] {"listA,1", "listB,2"}));
		Assert.False (MyAssetBundle.CheckABVersion (new[] {"listA,3"}));
		Assert.False (MyAssetBundle.CheckABVersion (new[] {"listC,1"}));
		// Both entries of a.zip come back.
		Assert.Equal (2, MyAssetBundle.LoadAll ("listA").Length);
		Assert.Equal ("Town", Bundle.Text (MyAssetBundle.ForceLoad<TextAsset> ("listA", "town")));
		// The main asset is the zip's first entry.
		Assert.Equal ("Hero", Bundle.Text (MyAssetBundle.FetchAB ("listB").mainAsset as TextAsset));
		TextAsset loaded = null;
		MyAssetBundle.LoadAsync<TextAsset> ("listA", "map", asset => loaded = asset);
		Assert.True (FrameLoop.RunUntil (() => loaded != null, 5));
		Assert.Equal ("Map", Bundle.Text (loaded));

		// Listing a loaded bundle again finishes at once, within this call.
		MyAssetBundle.SetList (new[] {"listB"}, new[] {b}, new[] {2}, null, name => finished.Add ("again " + name));
		Assert.Equal ("again finished", finished [finished.Count - 1]);
		// Unloads listA together with the names in the array, here listB.
		MyAssetBundle.UnLoadAsset ("listA", new[] {"listB"}, true);
		Assert.False (MyAssetBundle.IsLoad ("listA") || MyAssetBundle.IsLoad ("listB"));
		// After unloading, listing the bundle again loads it anew, which takes frames.
		MyAssetBundle.SetList (new[] {"listA"}, new[] {a}, new[] {1}, null, name => finished.Add ("reloaded " + name));
		Assert.True (FrameLoop.RunUntil (() => finished.Contains ("reloaded finished"), 10));
		Assert.True (MyAssetBundle.IsLoad ("listA"));
	}

	[Fact]
	public void BytesBundlesLoadWithTheirDependencies ()
	{
		// Each bundle here is a name.bytes file in BytesPath, loaded from disk instead of the
		// server.
		string folder = AssetLoadSetting.BytesPath;
		File.WriteAllBytes (folder + "/base.bytes", Bundle.Zip ("base.txt", "Base"));
		File.WriteAllBytes (folder + "/hero.bytes", Bundle.Zip ("hero.txt", "Hero"));
		File.WriteAllBytes (folder + "/shopbundle.bytes", Bundle.Zip ("shop.txt", "Shop"));
		File.WriteAllBytes (folder + "/mapbundle.bytes", Bundle.Zip ("map.txt", "Map"));
		File.WriteAllBytes (folder + "/quest.bytes", Bundle.Zip ("quest.txt", "Quest"));
		string finished = null;
		// hero is loaded after its dependency base, and the callback receives hero.
		MyAssetBundle.SetABUseBytes ("hero", new[] {"base"}, null, name => finished = name);

		Assert.True (FrameLoop.RunUntil (() => finished != null, 5));
		Assert.Equal ("hero", finished);
		Assert.True (MyAssetBundle.IsLoad ("base"));
		Assert.Equal ("Hero", Bundle.Text (MyAssetBundle.MainAsset<TextAsset> ("hero")));

		// This synchronous load also loads mapbundle, a dependency that was not loaded before.
		TextAsset shop = MyAssetBundle.LoadUseBytes<TextAsset> ("shopbundle", new[] {"base", "mapbundle"});
		Assert.Equal ("Shop", Bundle.Text (shop));
		Assert.True (MyAssetBundle.IsLoad ("mapbundle"));
		MyAssetBundle.TransformAssetToByte (shop);
		// The asset's bytes are stored under its asset name, shop, taken from the entry shop.txt.
		Assert.Equal (shop.bytes, MyAssetBundle.GetAssetByteArray ("shop"));

		TextAsset quest = null;
		MyAssetBundle.LoadABUseBytesAsync<TextAsset> ("quest", new[] {"base"}, (name, asset) => quest = asset);
		Assert.True (FrameLoop.RunUntil (() => quest != null, 5));
		Assert.Equal ("Quest", Bundle.Text (quest));

		Assert.Null (MyAssetBundle.LoadAssetBundleFromBytes ("missing"));
		// A missing file reports fail through the callback instead of a name.
		MyAssetBundle.SetABUseBytes ("missing", null, null, name => finished = name);
		Assert.True (FrameLoop.RunUntil (() => finished == "fail", 5));

		// A file that is not a zip fails in the same way and is not kept as loaded.
		File.WriteAllText (folder + "/broken.bytes", "not a bundle");
		finished = null;
		MyAssetBundle.SetABUseBytes ("broken", null, null, name => finished = name);
		Assert.True (FrameLoop.RunUntil (() => finished != null, 5));
		Assert.Equal ("fail", finished);
		Assert.Null (MyAssetBundle.LoadUseBytes<TextAsset> ("broken", null));
		Assert.False (MyAssetBundle.IsLoad ("broken"));
	}
}
