using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Tests share the engine's static state; each one leaves the editor as the platform.
/// </summary>
public abstract class EngineTest : IDisposable
{
	public virtual void Dispose ()
	{
		Application.platform = RuntimePlatform.LinuxEditor;
	}
}

/// <summary>
/// The game's server stand-in, started once on a free loopback port, serving a folder of its own.
/// </summary>
static class TestServer
{
	public static readonly string Folder = Directory.CreateTempSubdirectory ("served").FullName;
	public static readonly string Url;

	static TestServer ()
	{
		int port = FreePort ();
		GameServer.Start (port, Folder);
		Url = "http://127.0.0.1:" + port + "/";
	}

	public static int FreePort ()
	{
		TcpListener listener = new TcpListener (IPAddress.Loopback, 0);
		listener.Start ();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop ();
		return port;
	}
}

/// <summary>
/// The plugins whose static initializers reach Java are first used on an Android player, once.
/// </summary>
static class AndroidPlayer
{
	public static readonly string StartLog;

	static AndroidPlayer ()
	{
		Application.platform = RuntimePlatform.Android;
		using (ConsoleCapture console = new ConsoleCapture ()) {
			RuntimeHelpers.RunClassConstructor (typeof(HanderJoystickPlugin).TypeHandle);
			RuntimeHelpers.RunClassConstructor (typeof(InAppPurchasePlugin).TypeHandle);
			StartLog = console.Text;
		}
	}
}

sealed class ConsoleCapture : IDisposable
{
	readonly TextWriter original = Console.Out;
	readonly StringWriter writer = new StringWriter ();
	readonly TextWriter synchronizedWriter;

	public ConsoleCapture ()
	{
		synchronizedWriter = TextWriter.Synchronized (writer);
		Console.SetOut (synchronizedWriter);
	}

	public string Text {
		get {
			lock (synchronizedWriter) {
				return writer.ToString ();
			}
		}
	}

	public void Dispose ()
	{
		Console.SetOut (original);
	}
}

static class Bundle
{
	// A bundle as the engine stand-in reads it: a zip of text entries, the first the main asset.
	public static byte[] Zip (params string[] namesAndTexts)
	{
		MemoryStream stream = new MemoryStream ();
		using (ZipArchive archive = new ZipArchive (stream, ZipArchiveMode.Create)) {
			for (int i = 0; i < namesAndTexts.Length; i += 2) {
				using (StreamWriter entry = new StreamWriter (archive.CreateEntry (namesAndTexts [i]).Open ())) {
					entry.Write (namesAndTexts [i + 1]);
				}
			}
		}
		return stream.ToArray ();
	}

	public static string Text (TextAsset asset)
	{
		return Encoding.UTF8.GetString (asset.bytes);
	}
}
