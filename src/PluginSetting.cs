/*
 * Provides static access to one lazily loaded settings object that holds the FB, AppFlyer and
 * UniCloud switches and keys. The first property read loads PluginSetting from a GameSetting
 * folder under Resources. If no asset is found, it creates an in-memory instance with the field
 * defaults. Every later read and both setters use that same cached object.
 */
using UnityEngine;

public class PluginSetting : ScriptableObject {
    private const string setting_name = "PluginSetting";
    private const string setting_path = "Resources/GameSetting";
    const string asset_extension = ".asset";

    static PluginSetting instance;

    static PluginSetting Instance {
        get {
            if (instance == null) {
                // Resources.Load paths are relative to a Resources folder, so this finds an asset
                // named PluginSetting in a GameSetting folder inside any Resources folder.
                instance = Resources.Load("GameSetting/" + setting_name) as PluginSetting;
                // then, create one
                if (instance == null) {
                    Debug.Log("***Create new PluginSetting***");
                    // The fallback is not written to disk here, so its values, including ones set
                    // through the setters below, exist only in memory.
                    instance = CreateInstance<PluginSetting>();
                }
            }
            return instance;
        }
    }

    #region FB
    [SerializeField]
    private bool activeFB = true;
    public static bool isActiveFB {
        get {
            return Instance.activeFB;
        }
    }
    #endregion

    #region AppFlyer
    [SerializeField]
    private bool activeAppFlyer = true;
    public static bool isActiveAppFlyer {
        get {
            return Instance.activeAppFlyer;
        }
    }

    [SerializeField]
    private string _appflyerKey = string.Empty;
    public static string AppflyerKey {
        get {
            return Instance != null ? Instance._appflyerKey : string.Empty;
        }
    }

    [SerializeField]
    private string _appflyerAppleID = string.Empty;
    public static string AppflyerAppleID {
        get {
            return Instance != null ? Instance._appflyerAppleID : string.Empty;
        }
    }

    [SerializeField]
    private string _appflyerCurrencyCode = "USD";
    public static string AppflyerCurrencyCode {
        get{
            // Falls back to the same default as the field initializer.
            return Instance != null ? Instance._appflyerCurrencyCode : "USD";
        }
    }
    #endregion

    #region UniCloud
    [SerializeField]
    private bool activeUniCloud = true;
    public static bool isActiveUniCloud {
        get {
            return Instance.activeUniCloud;
        }
    }

    [SerializeField]
    private string _unicloudGameID = string.Empty;
    public static string UniCloudGameID {
        get {
            return Instance != null ? Instance._unicloudGameID : string.Empty;
        }
    }

    [SerializeField]
    private string _unicloudChannel = string.Empty;
    public static string UniCloudChannel {
        get {
            return Instance != null ? Instance._unicloudChannel : string.Empty;
        }
    }

    public static void SetUniCloudGameID(string id) {
        // Writes to the shared cached instance, so later reads of UniCloudGameID return this
        // value.
        Instance._unicloudGameID = id;
    }

    public static void SetUniCloudChannel(string channel) {
        Instance._unicloudChannel = channel;
    }
    #endregion
}
