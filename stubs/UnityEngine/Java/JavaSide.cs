// Stand-in for the Java side of an Android player: only the Java classes that the scripts name,
// each doing the plain thing. Java reaches C# through UnityPlayer.UnitySendMessage, which the host
// may call too, playing the device.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JavaSide
{
	// java.util.Locale: getDefault() is the machine's locale as Java writes it.
	public class Locale
	{
		readonly string text;

		Locale (string text)
		{
			this.text = text;
		}

		public static Locale getDefault ()
		{
			string locale = Environment.GetEnvironmentVariable ("LC_ALL");
			if (string.IsNullOrEmpty (locale)) {
				locale = Environment.GetEnvironmentVariable ("LANG");
			}
			locale = (locale ?? string.Empty).Split ('.', '@') [0];
			return new Locale (locale == string.Empty || locale == "C" || locale == "POSIX" ? "en_US" : locale);
		}

		public override string ToString ()
		{
			return text;
		}
	}

	// java.util.HashMap
	public class HashMap
	{
		readonly Dictionary<object, object> map;

		public HashMap (int initialCapacity)
		{
			map = new Dictionary<object, object> (initialCapacity);
		}

		public object put (object key, object value)
		{
			object previous;
			map.TryGetValue (key, out previous);
			map [key] = value;
			return previous;
		}

		public override string ToString ()
		{
			List<string> entries = new List<string> ();
			foreach (KeyValuePair<object, object> entry in map) {
				entries.Add (entry.Key + "=" + entry.Value);
			}
			return "{" + string.Join (", ", entries) + "}";
		}
	}

	// com.unity3d.player.UnityPlayer
	public class UnityPlayer
	{
		public static readonly object currentActivity = new object ();

		public static void UnitySendMessage (string gameObject, string methodName, string message)
		{
			FrameLoop.SendMessage (gameObject, methodName, message);
		}
	}

	// com.pritadex.unicloud.sdk.UniCloud: an analytics-service stand-in that prints each call.
	public class UniCloudSDK
	{
		static bool enabled = true;

		public static void launchApp (object context, string appToken, string logLevel, string channel)
		{
			Debug.Log ("UniCloud.launchApp(" + appToken + ", " + logLevel + ", " + channel + ")");
		}

		public static void trackEvent (string eventToken, HashMap parameter)
		{
			Debug.Log ("UniCloud.trackEvent(" + eventToken + ", " + parameter + ")");
		}

		public static void trackRevenue (double revenue, string eventToken, HashMap parameter)
		{
			Debug.Log ("UniCloud.trackRevenue(" + revenue + ", " + eventToken + ", " + parameter + ")");
		}

		public static void onPause (object context, HashMap parameter)
		{
			Debug.Log ("UniCloud.onPause(" + parameter + ")");
		}

		public static void onResume (object context)
		{
			Debug.Log ("UniCloud.onResume()");
		}

		public static void setEnable (bool enable)
		{
			Debug.Log ("UniCloud.setEnable(" + enable + ")");
			enabled = enable;
		}

		public static bool isEnabled ()
		{
			return enabled;
		}
	}

	// com.pritadex.unicloud.unitysdk.UCUnity
	public class UCUnity
	{
		public static void setResponseDelegateListener (string listenerName)
		{
			Debug.Log ("UCUnity.setResponseDelegateListener(" + listenerName + ")");
		}
	}

	// com.UnityComWirePlugin.UnityComWireWrapper: keys reach C# as onComWireOnKey on ComWirePlugin#.
	public class UnityComWireWrapper
	{
		public static void init ()
		{
			Debug.Log ("UnityComWireWrapper.init()");
		}
	}

	// com.UnityGoogleIapPlugin.Wrapper: a billing stand-in. It reports its set-up, answers every
	// purchase unpaid and, holding no catalogue, names each product by its id alone.
	public class GoogleIapWrapper
	{
		const string receiver = "InAppPurchasePluginReceive#";

		public GoogleIapWrapper (bool enablePendingPurchases, string googleKey)
		{
			UnityPlayer.UnitySendMessage (receiver, "OnInitIapSuccess", string.Empty);
		}

		public void Purchase (string productId, bool consumable, string payload)
		{
			Debug.Log ("Wrapper.Purchase(" + productId + ", " + payload + ")");
			UnityPlayer.UnitySendMessage (receiver, "OnLaunchPurchaseFail", productId + "+unpaid");
		}

		public void RequestProductData (string productIdsSequence)
		{
			List<string> products = new List<string> ();
			foreach (string productId in productIdsSequence.Split ('\uFFFF')) {
				products.Add (string.Join ("\uFFFE", productId, string.Empty, productId, string.Empty));
			}
			UnityPlayer.UnitySendMessage (receiver, "OnProductsRequestDidReceiveResponse", string.Join ("\uFFFF", products));
		}

		// Nothing was ever paid, so nothing is restored.
		public void RestoreCompletedTransactions ()
		{
			UnityPlayer.UnitySendMessage (receiver, "OnRestoreCompletedTransactionsFinished", string.Empty);
		}
	}
}
