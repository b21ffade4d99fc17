/*
 * Checks the device plugins: locale-to-language mapping, Java messages reaching the joystick and
 * purchase plugins, purchase callbacks in the editor and on an Android player, and analytics calls
 * that reach the SDK only on a player. Tests may switch Application.platform to Android, and the
 * EngineTest base puts the editor back after each one. Results that arrive later are awaited with
 * FrameLoop.RunUntil, which steps frames until its condition holds or the given seconds run out;
 * it returns false on timeout. ConsoleCapture collects what the Java side and the SDK print, so
 * their calls are checked as text.
 */
using System;
using System.Collections.Generic;
using com.pritadex.unicloud.unitysdk;
using JavaSide;
using UnityEngine;
using Xunit;

public class AndroidTests : EngineTest
{
	[Theory]
	[InlineData ("zh_TW", "zh-Hant", "zh-Hant")]
	[InlineData ("zh_HK", "zh-Hant", "zh-Hant")]
	[InlineData ("zh_CN", "zh-Hans", "zh-Hans")]
	[InlineData ("ja_JP", "ja", "ja")]
	[InlineData ("ko_KR", "ko", "ko")]
	[InlineData ("fr_FR", "en", "fr_FR")]
	public void DeviceLanguage (string locale, string limited, string unlimited)
	{
		// Both variables are saved so the finally block can restore them for the tests that
		// follow.
		string lang = Environment.GetEnvironmentVariable ("LANG");
		string all = Environment.GetEnvironmentVariable ("LC_ALL");
		try {
			// LC_ALL takes precedence over LANG in POSIX locale lookup, so it is cleared for the
			// LANG value to count.
			Environment.SetEnvironmentVariable ("LC_ALL", null);
			Environment.SetEnvironmentVariable ("LANG", locale + ".UTF-8");
			// With true, only the languages listed above map through; fr_FR is not one of them and
			// falls back to en, while GetSystemLanguage returns fr_FR as it stands.
			Assert.Equal (limited, LocalizationPlugin.GetNativeSystemLanguage (true));
			Assert.Equal (unlimited, LocalizationPlugin.GetSystemLanguage ());
		} finally {
			// Setting a variable to null removes it, so a variable that was unset before the test
			// is unset again.
			Environment.SetEnvironmentVariable ("LANG", lang);
			Environment.SetEnvironmentVariable ("LC_ALL", all);
		}
	}

	[Fact]
	public void JoystickKeyFromJava ()
	{
		// Reading StartLog runs AndroidPlayer's static constructor, which initializes the plugins
		// on the Android platform once. The init call must appear in what was printed then.
		Assert.Contains ("UnityComWireWrapper.init()", AndroidPlayer.StartLog);
		List<string> events = new List<string> ();
		HanderJoystickPlugin.onJoystickEnable += enabled => events.Add ("enable " + enabled);
		HanderJoystickPlugin.onJoystickEvent += key => events.Add ("key " + key);
		// The key arrives the way Java would send it, as a message to the object named
		// ComWirePlugin#.
		UnityPlayer.UnitySendMessage ("ComWirePlugin#", "onComWireOnKey", "21");

		// The handlers run on later frames, and the enable event is expected before the key.
		Assert.True (FrameLoop.RunUntil (() => events.Count == 2, 5));
		Assert.Equal (new[] {"enable True", "key 21"}, events);
	}

	[Fact]
	public void PurchasesInTheEditor ()
	{
		// This makes sure the plugins' static constructors have already run through AndroidPlayer.
		Assert.NotNull (AndroidPlayer.StartLog);
		List<string> events = new List<string> ();
		InAppPurchasePlugin.onProductsRequestDidReceiveResponse += products => events.Add ("products " + products.Length);
		InAppPurchasePlugin.onCancelledTransaction += id => events.Add ("cancelled " + id);
		InAppPurchasePlugin.onRestoreCompletedTransactionsFinished += () => events.Add ("restored");
		InAppPurchasePlugin.requestProductData (new[] {"gem_100"});
		InAppPurchasePlugin.purchaseProduct ("gem_100");
		InAppPurchasePlugin.restoreCompletedTransactions ();

		// No frames are stepped, so in the editor all three callbacks must fire during the calls
		// themselves. The product list arrives empty and the purchase comes back cancelled.
		Assert.False (InAppPurchasePlugin.canMakePayments ());
		Assert.Equal (new[] {"products 0", "cancelled gem_100", "restored"}, events);
		Assert.True (InAppPurchasePlugin.isInAppPurchaseUpdated);
	}

	[Fact]
	public void PurchasesOnAnAndroidPlayerComeBackUnpaid ()
	{
		Assert.NotNull (AndroidPlayer.StartLog);
		Application.platform = RuntimePlatform.Android;
		// Payments become possible only after frames have run on the Android platform.
		Assert.True (FrameLoop.RunUntil (InAppPurchasePlugin.canMakePayments, 5));
		List<string> failed = new List<string> ();
		InAppPurchasePlugin.onFailedTransaction += (id, reason) => failed.Add (id + " " + reason);
		InAppPurchasePlugin.setInAppPurchaseAutoUpdate (true);

		using (ConsoleCapture console = new ConsoleCapture ()) {
			// The purchase goes to the Java wrapper with its product and order id, as the printed
			// line shows. It is reported back as failed, with the reason unpaid.
			InAppPurchasePlugin.purchaseProduct ("gem_100", 1, "order-42");
			Assert.True (FrameLoop.RunUntil (() => failed.Count == 1, 5));
			Assert.Contains ("Wrapper.Purchase(gem_100, order-42)", console.Text);
		}
		Assert.Equal ("gem_100 unpaid", failed [0]);
		Assert.False (InAppPurchasePlugin.isProductPurchased ("gem_100"));

		// Paid only here, by the test itself.
		UnityPlayer.UnitySendMessage ("InAppPurchasePluginReceive#", "OnLaunchPurchaseSuccess", "gem_100");
		Assert.True (FrameLoop.RunUntil (() => InAppPurchasePlugin.isProductPurchased ("gem_100"), 5));

		InAppPurchasePlugin.ProductData[] products = null;
		InAppPurchasePlugin.onProductsRequestDidReceiveResponse += received => products = received;
		// The response carries the requested identifiers in the order they were asked for.
		InAppPurchasePlugin.requestProductData (new[] {"coins_50", "coins_120"});
		Assert.True (FrameLoop.RunUntil (() => products != null, 5));
		Assert.Equal (new[] {"coins_50", "coins_120"}, Array.ConvertAll (products, product => product.identifier));
		// The restore does not report gem_100, so the purchase recorded by the message above no
		// longer counts.
		InAppPurchasePlugin.restoreCompletedTransactions ();
		Assert.True (FrameLoop.RunUntil (() => InAppPurchasePlugin.isInAppPurchaseUpdated, 5));
		Assert.False (InAppPurchasePlugin.isProductPurchased ("gem_100"));
	}

	[Fact]
	public void AnalyticsReachTheSDKOnAnAndroidPlayer ()
	{
		Application.platform = RuntimePlatform.Android;
		// Game id, channel and user id are set before the component is added, because its launch
		// call, printed at once, carries the first two.
		PluginSetting.SetUniCloudGameID ("zfs");
		PluginSetting.SetUniCloudChannel ("google play");
		UCStats.TrackContent.user.ID = "player-1";
		using (ConsoleCapture console = new ConsoleCapture ()) {
			new GameObject ("GamePortal").AddComponent<GamePortal> ();
			GamePortal.trackEvent (UCReservedKeywords.Event.EV_SINGIN, UCStats.CreateParameter ());
			GamePortal.setEnable (false);
			Assert.False (GamePortal.isEnabled ());
			GamePortal.setEnable (true);
			Assert.True (GamePortal.isEnabled ());

			Assert.Contains ("UniCloud.launchApp(zfs, info, google play)", console.Text);
			Assert.Contains ("UniCloud.trackEvent(signin, {", console.Text);
			// The user id set on TrackContent travels with the event as EV_USER_ID.
			Assert.Contains ("EV_USER_ID=player-1", console.Text);
		}
		using (ConsoleCapture console = new ConsoleCapture ()) {
			// Pausing and resuming the frame loop reaches the SDK as onPause, with parameters, and
			// onResume.
			FrameLoop.Pause (true);
			FrameLoop.Pause (false);
			Assert.Contains ("UniCloud.onPause({", console.Text);
			Assert.Contains ("UniCloud.onResume()", console.Text);
		}
	}

	[Fact]
	public void AnalyticsDoNothingInTheEditor ()
	{
		using (ConsoleCapture console = new ConsoleCapture ()) {
			new GameObject ("GamePortal").AddComponent<GamePortal> ();
			GamePortal.trackEvent (UCReservedKeywords.Event.EV_SINGIN, UCStats.CreateParameter ());
			GamePortal.setEnable (true);
			FrameLoop.Pause (true);
			FrameLoop.Pause (false);

			// In the editor, setEnable(true) does not turn the portal on, and nothing reaches the
			// SDK.
			Assert.False (GamePortal.isEnabled ());
			Assert.DoesNotContain ("UniCloud.", console.Text);
		}
	}
}
