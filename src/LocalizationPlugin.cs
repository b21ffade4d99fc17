/*
 * Reads the Android device's default locale through JNI. Chinese Taiwan/Hong Kong, Chinese
 * mainland, Japanese and Korean locales map to short tags. Other locales return their raw string,
 * or "en" when limit is true.
 */
using System.Collections.Generic;
using UnityEngine;

// get Native System Language class
public class LocalizationPlugin
{
	private static Dictionary<string, int> db;

	// get Native System Language
	public static string GetSystemLanguage ()
	{
		return LocalizationPlugin.GetNativeSystemLanguage (false);
	}

	// get Native System Language
	public static string GetNativeSystemLanguage (bool limit)
	{
		// The calling thread must be attached to the JVM before the Java calls below.
		UnityEngine.AndroidJNI.AttachCurrentThread ();
		using (
			var java_util_Locale = new AndroidJavaClass ("java.util.Locale")) {
			using (var jobject = java_util_Locale.CallStatic<AndroidJavaObject> ("getDefault", new object[0])) {
				// Locale.toString uses underscores, as in "zh_TW", which the cases match.
				string java_util_Locale_str = jobject.Call<string> ("toString", new object[0]);
				
				switch (java_util_Locale_str) {
				case "zh_TW":
				case "zh_HK":
					return "zh-Hant";
				case "zh_CN":
					return "zh-Hans";
				case "ja_JP":
					return "ja";
				case "ko_KR":
					return "ko";
				default :
					if (limit)
						return "en";
					else
						return java_util_Locale_str;
				}
				
			}
		}
	}
}
