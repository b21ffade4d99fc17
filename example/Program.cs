// Plays the engine's part, and no more: builds what a game's first scene holds, runs the frame
// loop and calls the scripts as a game script would.
// Usage, from this folder: dotnet run -- "<cron expression>" <duration in seconds>
using System;
using System.Collections;
using System.Collections.Generic;
using com.pritadex.unicloud.unitysdk;
using UnityEngine;

static class Program
{
	static void Main (string[] args)
	{
		string cron = args.Length > 0 ? args [0] : "0 * * * *";
		float duration = args.Length > 1 ? float.Parse (args [1]) : 600;
		new GameObject ("GamePortal").AddComponent<GamePortal> ();
		new GameObject ("Touch").AddComponent<iTouch> ();
		FrameLoop.Step ();

		Console.WriteLine ("Language: " + LocalizationPlugin.GetSystemLanguage ());

		MyCron window = MyCron.Create (cron, duration);
		Console.WriteLine ("Cron \"" + cron + "\": last run " + window.m_CronExp.getPreviousRunDate (DateTime.Now) +
		                   ", " + window.GetRemainTimeNow () + " s of " + duration + " left");

		string reply = null;
		ServerCommunicate.AddException ("ConnectError", "None", error => reply = "no answer (" + error + ")");
		ServerCommunicate.CreateCommunicate ("login", ServerCommunicate.URL.Login, new Hashtable {{"account", "player-1"}}, data => reply = data);
		FrameLoop.RunUntil (() => reply != null, 10);
		Console.WriteLine ("Login reply: " + reply);

		List<string> phases = new List<string> ();
		FrameLoop.MoveMouse (100, 100);
		FrameLoop.PressMouse ();
		for (int frame = 0; frame < 5; frame++) {
			if (frame == 2) {
				FrameLoop.MoveMouse (140, 90);
			} else if (frame == 3) {
				FrameLoop.ReleaseMouse ();
			}
			FrameLoop.Step ();
			phases.Add (iPhoneInput.GetTouch (0).phase + " " + iPhoneInput.GetTouch (0).position);
		}
		Console.WriteLine ("Touch: " + string.Join (", ", phases));

		UCStats.TrackContent.user.ID = "player-1";
		GamePortal.trackEvent (UCReservedKeywords.Event.EV_SINGIN, UCStats.CreateParameter ());
		FrameLoop.Quit ();
	}
}
