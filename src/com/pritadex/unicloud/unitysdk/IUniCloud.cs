namespace com.pritadex.unicloud.unitysdk {
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// The UniCloud SDK of one platform.
	/// </summary>
	public interface IUniCloud {

		void launchApp (string appToken, UCUtil.Environment environment, UCUtil.LogLevel logLevel, string channel);

		void trackEvent (string eventToken, Dictionary<string, string> parameter = null);

		void trackRevenue (double revenue, string eventToken = null, Dictionary<string, string> parameter = null);

		void onPause (Dictionary<string, string> parameter);

		void onResume ();

		void setResponseDelegate (Action<string> responseDelegate);

		void setResponseDelegateListener (string listenerName);

		void setEnable (bool enabled);

		bool isEnabled ();
	}

}
