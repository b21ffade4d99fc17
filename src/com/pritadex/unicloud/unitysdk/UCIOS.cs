/*
 * Forwards the IUniCloud calls on iOS to native functions linked into the app itself, bound with
 * DllImport("__Internal"). Dictionary parameters are serialized to a JSON string by
 * UCUtil.ConvertDictionaryToJSON before each call. Enum arguments are sent as their names in
 * lowercase. The two response delegate setters do nothing, and the class keeps no state between
 * calls.
 */
namespace com.pritadex.unicloud.unitysdk {
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using MiniJSON;

	public class UCIOS : IUniCloud {

		/// UniCloud Native Interface reference.
		[DllImport("__Internal")]
		private static extern void __Solmenix_launchApp(string appToken, string environment, string logLevel);

		/// <summary>
		/// Every native entry point must exist under exactly these names, because __Internal
		/// resolves the symbols from the app binary.
		/// </summary>
		[DllImport("__Internal")]
		private static extern void __Solmenix_trackEvent(string eventToken, string jsonParameter);

		[DllImport("__Internal")]
		private static extern void __Solmenix_trackRevenue(double revenue, string eventToken, string jsonParameter);

		[DllImport("__Internal")]
		private static extern void __Solmenix_onPauseWithParameter(string jsonParameter);

		[DllImport("__Internal")]
		private static extern void __Solmenix_onResume();

		[DllImport("__Internal")]
		private static extern void __Solmenix_setEnable(bool enabled);
		
		[DllImport("__Internal")]
		private static extern bool __Solmenix_isEnabled();
		
		public UCIOS ()
		{
		}


		public void launchApp(string appToken, UCUtil.Environment environment, UCUtil.LogLevel logLevel, string channel) 
		{
			// Both enums are sent as lowercase names, and channel is taken for the interface but
			// not passed to native code.
			__Solmenix_launchApp(appToken, environment.ToString().ToLower(), logLevel.ToString().ToLower());
		}

		public void trackEvent (string eventToken, Dictionary<string, string> parameter = null)
		{
			// The JSON text is built on the managed side, so the native function gets a string,
			// not a dictionary.
			string jsonParameter = UCUtil.ConvertDictionaryToJSON(parameter);
			__Solmenix_trackEvent(eventToken, jsonParameter);
		}
		
		public void trackRevenue (double revenue, string eventToken = null, Dictionary<string, string> parameter = null)
		{
			string jsonParameter = UCUtil.ConvertDictionaryToJSON(parameter);
			__Solmenix_trackRevenue(revenue, eventToken, jsonParameter);
		}
		
		public void onPause (Dictionary<string, string> parameter)
		{
			string jsonParameter = UCUtil.ConvertDictionaryToJSON(parameter);
			// Calls the native variant that takes a parameter string.
			__Solmenix_onPauseWithParameter(jsonParameter);
		}
		
		public void onResume ()
		{
			__Solmenix_onResume();
		}
		
		public void setResponseDelegate(Action<string> responseDelegate)
		{
			// not available
		}

		public void setResponseDelegateListener(string listenerName)
		{
			// not available
		}

		public void setEnable(bool enabled)
		{
			__Solmenix_setEnable(enabled);
		}
		
		public bool isEnabled()
		{
			// Returns the native flag directly, with none of the string parsing used on Android.
			return __Solmenix_isEnabled();
		}
	}
	
}
