using System;
using System.Collections.Generic;
using UnityEngine;
using com.pritadex.unicloud.unitysdk;

/// <summary>
/// UniCloud on the scene's GamePortal object. Awake launches the platform's SDK with the game id
/// and channel that PluginSetting holds; in the editor there is none and the calls do nothing.
/// </summary>
public class UniCloud : MonoBehaviour {
    private static IUniCloud sdk;

    void Awake() {
        sdk = PluginSetting.isActiveUniCloud ? CreatePlatformSDK() : null;
        if (sdk != null) {
            sdk.launchApp(PluginSetting.UniCloudGameID, UCUtil.Environment.Production, UCUtil.LogLevel.Info, PluginSetting.UniCloudChannel);
        }
    }

    private static IUniCloud CreatePlatformSDK() {
        switch (Application.platform) {
        case RuntimePlatform.Android:
            return new UCAndroid();
        case RuntimePlatform.IPhonePlayer:
            return new UCIOS();
        default:
            return null;
        }
    }

    void OnApplicationPause(bool pauseStatus) {
        if (sdk == null) {
            return;
        }
        if (pauseStatus) {
            sdk.onPause(UCStats.CreateParameter());
        } else {
            sdk.onResume();
        }
    }

    public static void trackEvent(string eventToken, Dictionary<string, string> parameter = null) {
        if (sdk != null) {
            sdk.trackEvent(eventToken, parameter);
        }
    }

    public static void trackRevenue(double revenue, string eventToken = null, Dictionary<string, string> parameter = null) {
        if (sdk != null) {
            sdk.trackRevenue(revenue, eventToken, parameter);
        }
    }

    public static void setEnable(bool enabled) {
        if (sdk != null) {
            sdk.setEnable(enabled);
        }
    }

    public static bool isEnabled() {
        return sdk != null && sdk.isEnabled();
    }

    public static void setResponseDelegate(Action<string> responseDelegate) {
        if (sdk != null) {
            sdk.setResponseDelegate(responseDelegate);
        }
    }

    public static void setResponseDelegateListener(string listenerName) {
        if (sdk != null) {
            sdk.setResponseDelegateListener(listenerName);
        }
    }
}
