/*
 * Forwards the IUniCloud calls on Android to static Java methods through Unity's JNI wrappers. The
 * constructor binds two Java classes and fetches the current activity from UnityPlayer. Most calls
 * go to the SDK class, and only the response listener goes to the Unity bridge class. launchApp,
 * onPause and onResume pass that activity along, while the event and revenue calls pass only their
 * data, with dictionaries converted by UCUtil.ConvertDictionaryToJava. Each Java call is skipped
 * when its class field is null.
 */
namespace com.pritadex.unicloud.unitysdk {
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using MiniJSON;

	public class UCAndroid : IUniCloud {

		private AndroidJavaClass	ucAndroid;
		private AndroidJavaClass	ucAndroidUnity;
		/// <summary>
		/// The activity is captured once, at construction, and reused by launchApp, onPause and
		/// onResume.
		/// </summary>
		private AndroidJavaObject	ajoActivityMe;

		public UCAndroid () {

			/* set AndroidJavaClass */
			ucAndroid = new AndroidJavaClass ("com.pritadex.unicloud.sdk.UniCloud");
			ucAndroidUnity = new AndroidJavaClass ("com.pritadex.unicloud.unitysdk.UCUnity");

			AndroidJavaClass playerActivity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			// Reads UnityPlayer's static currentActivity field, so the stored reference is
			// whichever activity was current when this object was built.
			ajoActivityMe = playerActivity.GetStatic<AndroidJavaObject> ("currentActivity");
		}
		
		
		public void launchApp (string appToken, UCUtil.Environment environment, UCUtil.LogLevel logLevel, string channel)
		{
			if (this.ucAndroid != null) {
				// The activity comes first, then the token, the log level as its enum name in
				// lowercase, and the channel. The Java method's parameters must follow this order.
				this.ucAndroid.CallStatic ("launchApp", new object[] {this.ajoActivityMe, appToken, logLevel.ToString ().ToLower(), channel});
			}
			
			/* onResume() will be call twice in the first launch */
			this.onResume ();
		}

		public void trackEvent (string eventToken, Dictionary<string, string> parameter = null)
		{
			if (this.ucAndroid != null) {
				this.ucAndroid.CallStatic ("trackEvent", new object[] {eventToken, UCUtil.ConvertDictionaryToJava(parameter)});
				Debug.Log ("eventToken == " + eventToken + " , parameter = " + parameter);
			}
		}

		public void trackRevenue (double revenue, string eventToken = null, Dictionary<string, string> parameter = null)
		{
			if (ucAndroid != null) {
				// The revenue is passed as a double and eventToken may be null, which is its
				// default.
				ucAndroid.CallStatic ("trackRevenue", new object[] {revenue, eventToken, UCUtil.ConvertDictionaryToJava(parameter)});
				Debug.Log("trackRevenue");
			}
		}

		
		public void onPause (Dictionary<string, string> parameter)
		{
			if (this.ucAndroid != null) {
				this.ucAndroid.CallStatic ("onPause", new object[] {this.ajoActivityMe, UCUtil.ConvertDictionaryToJava(parameter)});
				Debug.Log ("onPause");
			}
		}

		public void onResume ()
		{
			if (this.ucAndroid != null) {
				this.ucAndroid.CallStatic ("onResume", new object[] {this.ajoActivityMe});
				Debug.Log ("onResume");
			}
		}

		public void setResponseDelegate(Action<string> responseDelegate)
		{
			// not available
		}

		public void setResponseDelegateListener(string listenerName)
		{
			if (this.ucAndroidUnity != null) {
				this.ucAndroidUnity.CallStatic("setResponseDelegateListener", new object[] {listenerName});
				Debug.Log ("setResponseDelegateListener");
			}
		}

		public void setEnable(bool enabled)
		{
			if (this.ucAndroid != null) {
				this.ucAndroid.CallStatic("setEnable", new object[] {enabled});
				Debug.Log ("setEnable");
			}
		}
		
		public bool isEnabled()
		{
			AndroidJavaObject ajo = null;
			
			if (this.ucAndroid != null) {
				// The result is fetched as a Java object, not a primitive, and
				// _ConvertFromJavaBool turns it into a bool.
				ajo = this.ucAndroid.CallStatic<AndroidJavaObject> ("isEnabled");
			}
			bool? ret = this._ConvertFromJavaBool(ajo);
			
			// A null class field, a null return or non-boolean text all give false.
			return (ret == null) ? false : (bool)ret;
		}


		/// <summary>
		/// Parses the object's toString text with Convert.ToBoolean, which accepts "true" or
		/// "false" in any letter case. For example, Boolean.TRUE gives "true" and then true. Any
		/// other text makes Convert.ToBoolean throw a FormatException, which is caught and turned
		/// into null.
		/// </summary>
		private bool? _ConvertFromJavaBool(AndroidJavaObject ajo)
		{
			if (ajo == null) return null;
			
			string str = ajo.Call<string> ("toString");
			try
			{
				return Convert.ToBoolean(str);
			}
			catch (FormatException) { }
			
			return null;
		}
	}
	
}
