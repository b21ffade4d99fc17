/*
 * Tests game scripts on the engine: the event bus, coroutines started from a plain class, settings
 * read from resources, the stats parameter builders, and touch emulated from the mouse.
 * FrameLoop.Step advances exactly one frame, which lets the coroutine and touch tests check state
 * frame by frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using com.pritadex.unicloud.unitysdk;
using UnityEngine;
using Xunit;

public class ScriptTests : EngineTest
{
	[Fact]
	public void EventBus ()
	{
		List<string> got = new List<string> ();
		// Kept in a variable so the same delegate can be removed by Del.
		MyEventListenerContent.ObjectDelegate first = o => got.Add ("first " + o);
		MyEventListener.Add ("level", first);
		MyEventListener.Add ("level", o => got.Add ("second " + o));
		MyEventListener.SendEvent ("level", 3);
		MyEventListener.Del ("level", first);
		MyEventListener.SendEvent ("level", 4);
		// An event with no listeners is simply dropped.
		MyEventListener.SendEvent ("nobody", 5);

		Assert.Equal (new[] {"first 3", "second 3", "second 4"}, got);
	}

	[Fact]
	public void CoroutineFromAPlainClass ()
	{
		List<string> steps = new List<string> ();
		StaticCoroutine.AddCoroutine (Steps (steps));

		// The routine runs up to its first yield inside AddCoroutine itself.
		Assert.Equal (new[] {"begun"}, steps);
		FrameLoop.Step ();
		Assert.Equal (new[] {"begun", "next frame"}, steps);
		// 0.1 seconds is too short for the 0.3-second wait; one second is enough.
		Assert.False (FrameLoop.RunUntil (() => steps.Count == 3, 0.1f));
		Assert.True (FrameLoop.RunUntil (() => steps.Count == 3, 1));
	}

	static IEnumerator Steps (List<string> steps)
	{
		steps.Add ("begun");
		yield return null;
		steps.Add ("next frame");
		yield return new WaitForSeconds (0.3f);
		steps.Add ("waited");
	}

	[Fact]
	public void PluginSettingFromResources ()
	{
		Assert.False (PluginSetting.isActiveFB);
		Assert.True (PluginSetting.isActiveAppFlyer);
		Assert.Equal ("appflyer-key", PluginSetting.AppflyerKey);
		Assert.Equal ("TWD", PluginSetting.AppflyerCurrencyCode);
	}

	[Fact]
	public void RegionSettingsThroughTheirReaders ()
	{
		Assert.Equal ("FS2", GameSetting.GameID);
		Assert.Equal ("1.4.2", GameSetting.Version);
		Assert.Equal ("TW", GameSetting.LanguageTypeToString ());
		Assert.Equal ("http://localhost:8765/", GameSetting.URLServer);
		Assert.True (AssetLoadSetting.isDownLoadFromServer);
		Assert.False (AssetLoadSetting.isFromProject || AssetLoadSetting.isFromClient);
		Assert.Equal (Application.dataPath + "/BytesData", AssetLoadSetting.BytesPath);
		Assert.True (System.IO.Directory.Exists (AssetLoadSetting.BytesPath));
		Assert.Equal ("google-key", IAPSettings.GoogleKey);
	}

	[Fact]
	public void TrackingKeysOverrideExtraParameters ()
	{
		// The tracking content's values win over extra parameters with the same key: role level 5
		// replaces "9", and the coin count 100 replaces "1", while other keys such as map pass
		// through.
		UCStats.TrackContent.role.Level = 5;
		Dictionary<string, string> parameters = UCStats.CreateParameter (new Dictionary<string, string> {{"EV_ROLE_LEVEL", "9"}, {"map", "3"}});
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Under German number formatting, 4.99 would print as 4,99. The payment builder must still
		// give 4.99.
		CultureInfo.CurrentCulture = new CultureInfo ("de-DE");
		Dictionary<string, string> payment = UCStats.CreatePaymentParameter ("order-1", "gem", 4.99, 100, "google", "TWD", new Dictionary<string, string> {{"EV_PC_COIN", "1"}});
		CultureInfo.CurrentCulture = culture;

		Assert.Equal ("5", parameters ["EV_ROLE_LEVEL"]);
		Assert.Equal ("3", parameters ["map"]);
		Assert.Equal ("100", payment ["EV_PC_COIN"]);
		Assert.Equal ("4.99", payment ["EV_PC_MONEY"]);
		Assert.Equal ("TWD", payment ["EV_PC_CURRENCY"]);
		// Building payment parameters also records the order number on GamePortal.
		Assert.Equal ("order-1", GamePortal.constantPC.OrderNum);
		Assert.Same (UCStats.TrackContent, GamePortal.constantTrackingContent);
	}

	[Fact]
	public void GameCoinAndPartnerStartOverAfterEachCall ()
	{
		Dictionary<string, string> coin = UCStats.CreateGameCoinParameter ("gold", 50, "potion", "p-1", null);
		Assert.Equal ("50", coin ["EV_GC_AMOUNT"]);
		Assert.Equal ("1", UCStats.CreateGameCoinParameter (null, 1, null, null, null) ["EV_GC_AMOUNT"]);
		// The coin type given in the first call does not carry over; it is empty after the second.
		Assert.Equal (string.Empty, UCStats.GameCoin.CoinType);

		Assert.Equal ("{\"identifier\":\"p1\",\"type\":\"cat\",\"nickname\":\"Tama\",\"level\":3,\"attribute\":{}}",
		              UCStats.CreatePartnerParameter ("p1", "cat", "Tama", 3) ["EV_PARTNER"]);
		// A partner built without a level has no level key at all.
		Assert.Equal ("{\"identifier\":\"p2\",\"type\":\"dog\",\"nickname\":\"Pochi\",\"attribute\":{}}",
		              UCStats.CreatePartnerParameter ("p2", "dog", "Pochi") ["EV_PARTNER"]);
		// The skill's attribute list becomes val1, val2 and so on, in list order.
		Assert.Equal ("{\"identifier\":\"s1\",\"type\":\"fire\",\"level\":2,\"isLeader\":true,\"attribute\":{\"val1\":\"hot\"}}",
		              UCStats.CreateSkillParameter ("s1", "fire", 2, true, null, null, new List<string> {"hot"}, null) ["EV_SKILL"]);
	}

	[Fact]
	public void TouchFollowsTheMouseAcrossFrames ()
	{
		// Touch is emulated from the mouse by this component on each frame.
		new GameObject ("Touch").AddComponent<iTouch> ();
		List<string> phases = new List<string> ();
		FrameLoop.MoveMouse (100, 50);
		// A frame with the mouse up, so the press below starts a new touch.
		FrameLoop.Step ();
		FrameLoop.PressMouse ();
		// Trace: press gives Began, then Stationary, and the move on frame 2 gives Moved with
		// delta (30, -10). Release on frame 4 gives Ended, and the frame after gives Canceled with
		// no touches. Pressing and releasing in the same frame 9 still yields Began, then Ended on
		// the next frame.
		for (int frame = 0; frame < 12; frame++) {
			if (frame == 2) {
				FrameLoop.MoveMouse (130, 40);
			} else if (frame == 4 || frame == 7) {
				FrameLoop.ReleaseMouse ();
			} else if (frame == 6) {
				FrameLoop.PressMouse ();
			} else if (frame == 9) {
				FrameLoop.PressMouse ();
				FrameLoop.ReleaseMouse ();
			}
			FrameLoop.Step ();
			iPhoneTouch touch = iPhoneInput.GetTouch (0);
			phases.Add (touch.phase + " " + iPhoneInput.touchCount + " " + touch.position + " " + touch.positionDelta);
		}

		Assert.Equal (new[] {
			"Began 1 (100, 50) (0, 0)",
			"Stationary 1 (100, 50) (0, 0)",
			"Moved 1 (130, 40) (30, -10)",
			"Stationary 1 (130, 40) (0, 0)",
			"Ended 1 (130, 40) (0, 0)",
			"Canceled 0 (130, 40) (0, 0)",
			"Began 1 (130, 40) (0, 0)",
			"Ended 1 (130, 40) (0, 0)",
			"Canceled 0 (130, 40) (0, 0)",
			"Began 1 (130, 40) (0, 0)",
			"Ended 1 (130, 40) (0, 0)",
			"Canceled 0 (130, 40) (0, 0)",
		}, phases);
	}
}
