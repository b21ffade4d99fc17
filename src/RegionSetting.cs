/*
 * Holds one region's build and service configuration as a serialized asset. It covers product
 * name, bundle version and identifier, icons, links, server and asset-bundle URLs, UniCloud,
 * AppFlyer, FB and IAP options, keystore names and editor cache values. Apart from SetArrayIcon,
 * no member here writes a field, so each value comes from the serialized asset or its field
 * initializer. Its AppFlyer and UniCloud fields are separate from those in PluginSetting, and
 * nothing here copies values between them.
 */
using UnityEngine;

public class RegionSetting : ScriptableObject {

    /// <summary>
    /// Exposed further down through BundleVersionCode; an asset with no stored value reads 0.
    /// </summary>
    [SerializeField]
    private int mBundleVersionCode;

    /// <summary>
    /// Replaced only through SetArrayIcon and read through GetArrayIcon.
    /// </summary>
    [SerializeField]
    private Texture2D[] mArrayIcon;

	/// <summary>
	/// GameSetting
	/// </summary>
	[SerializeField]
	private string _gameID = "FS2";
	/// <summary>
	/// GameID defaults to FS2 and Language to TW when the asset does not store them.
	/// </summary>
	public string GameID {
		get {
			return _gameID;
		}
	}

	[SerializeField]
	private GameSetting.TypeLanguage mLanguage = GameSetting.TypeLanguage.TW;
	public GameSetting.TypeLanguage Language {
		get {
			return mLanguage;
		}
	}

    [SerializeField]
    private string mProductName = string.Empty;
    public string ProductName {
        get { 
            return mProductName;
        }
    }

    /// <summary>
    /// BundleVersion and ShortBundleVersion are separate strings with the same default; nothing
    /// here derives one from the other.
    /// </summary>
    [SerializeField]
    private string mBundleVersion = "0.0.0";
    public string BundleVersion {
        get {
            return mBundleVersion;
        }
    }

    [SerializeField]
    private string mShortBundleVersion = "0.0.0";
    public string ShortBundleVersion {
        get {
            return mShortBundleVersion;
        }
    }

    public int BundleVersionCode { 
        get { 
            return mBundleVersionCode; 
        }
    }

    /// <summary>
    /// The default ends in a wildcard, so an asset that never sets this field carries that pattern
    /// rather than a single identifier.
    /// </summary>
    [SerializeField]
    private string mBundleIdentifier = "com.belvotro.*";
    public string BundleIdentifier {
        get {
            return mBundleIdentifier;
        }
    }

    [SerializeField]
    private string _folderSplash = string.Empty;

    [SerializeField]
    private string mURLRate = string.Empty;
    public string URLRate {
        get { 
            return mURLRate;
        }
    }

    [SerializeField]
	private string mURLUpdate = string.Empty;
	public string URLUpdate {
		get { 
			return mURLUpdate;
		}
	}

    /// <summary>
    /// Declaration
    /// </summary>
    [SerializeField]
    private string _urlFB = string.Empty;
    [SerializeField]
    private string _urlWeibo = string.Empty;
    [SerializeField]
    private string _urlContactUs = string.Empty;
    /// <summary>
    /// The four Open flags default to false and the matching URL fields default to empty; each flag
    /// and each URL is read on its own.
    /// </summary>
    [SerializeField]
    private bool _openFB = false;
    [SerializeField]
    private bool _openWeibo = false;
    [SerializeField]
    private bool _openGamer = false;
    [SerializeField]
    private bool _openContactUs = false;

    public void SetArrayIcon(Texture2D[] newIcon) {
        if (newIcon != null) {
            // Clone copies the array but not the textures. Later changes to the caller's array
            // don't reach this asset, while the textures themselves stay shared. A null argument
            // keeps the current icons.
            mArrayIcon = (Texture2D[])(newIcon.Clone());
        }
    }

    public Texture2D[] GetArrayIcon() {
        // Returns the stored array itself, so a caller writing into it changes the asset's icons
        // in memory.
        return mArrayIcon;
    }

    public string FolderSplash {
        get { 
            return _folderSplash;
        }
    }

    public string URLFB {
        get { 
            return _urlFB;
        }
    }

    public string URLWeibo {
        get { 
            return _urlWeibo;
        }
    }

    public string URLContactUs {
        get { 
            return _urlContactUs;
        }
    }

    public bool OpenFB {
        get { 
            return _openFB;
        }
    }

    public bool OpenWeibo {
        get { 
            return _openWeibo;
        }
    }

    public bool OpenGamer {
        get { 
            return _openGamer;
        }
    }

    public bool OpenContactUs {
        get { 
            return _openContactUs;
        }
    }

    /// <summary>
    /// PipaSetting
    /// </summary>
    [SerializeField]
    private string _urlServer = string.Empty;
    public string URLServer {
        get {
            return _urlServer;
        }
    }

    /// <summary>
    /// ABSetting
    /// </summary>
    [SerializeField]
    private AssetLoadSetting.Type _absType;
    /// <summary>
    /// With no serialized value, the field holds the enum's zero value, as LoginType and IapType
    /// also do.
    /// </summary>
    public AssetLoadSetting.Type ABSType {
        get {
            return _absType;
        }
    }
    
    [SerializeField]
    private string _urlAB = string.Empty;
    public string URLAB {
        get {
            return _urlAB;
        }
    }

    [SerializeField]
    private string _folderABSave = "BytesData";
    public string FolderABSave {
        get {
            return _folderABSave;
        }
    }

    /// <summary>
    /// UniCloudSetting
    /// </summary>
    [SerializeField]
    private string _ucubeID = "MTCH";
    public string UCubeID {
    	get {
    		return _ucubeID;
    	}
    }

    [SerializeField]
    private GameSetting.TypeLogin _loginType;
    public GameSetting.TypeLogin LoginType {
        get {
            return _loginType;
        }
    }

    /// <summary>
    /// A plain int, separate from the Language enum above; nothing here maps one to the other.
    /// </summary>
    [SerializeField]
    private int _ucubeLanguage;
    public int UCubeLanguage {
        get {
            return _ucubeLanguage;
        }
    }

    [SerializeField]
    private bool _activateUniCloud = true;
    public bool ActivateUniCloud {
    	get {
    		return _activateUniCloud;
    	}
    }

    [SerializeField]
    private string _unicloudID = "zfs";
    public string UniCloudID {
    	get {
    		return _unicloudID;
    	}
    }

    /// <summary>
    /// The default is a literal label rather than an empty string, so an asset that never sets it
    /// still reports a channel.
    /// </summary>
    [SerializeField]
    private string _unicloudChannel = "apple store";
    public string UniCloudChannel {
    	get {
    		return _unicloudChannel;
    	}
    }

    /// <summary>
    /// AppFlyerSetting
    /// </summary>
    [SerializeField]
    private bool _activateAppflyer = true;
    public bool ActivateAppflyer {
        get {
            return _activateAppflyer;
        }
    }

    [SerializeField]
    private string _appflyerKey = string.Empty;
    public string AppflyerKey {
        get {
            return _appflyerKey;
        }
    }

    [SerializeField]
    private string _appflyerAppleID = string.Empty;
    public string AppflyerAppleID {
        get {
            return _appflyerAppleID;
        }
    }

    [SerializeField]
    private string _appflyerCurrencyCode = "USD";
    public string AppflyerCurrencyCode {
        get {
            return _appflyerCurrencyCode;
        }
    }

    /// <summary>
    /// FBSettting
    /// </summary>
    [SerializeField]
    private bool _activateFB = true;
    public bool ActivateFB {
        get {
            return _activateFB;
        }
    }

    /// <summary>
    /// A string that defaults to "0", not empty, so a check for an empty value does not detect an
    /// unset ID.
    /// </summary>
    [SerializeField]
    private string _fbAppID = "0";
    public string FBAppID {
        get {
            return _fbAppID;
        }
    }

    [SerializeField]
    private string _fbIOSSchemeSuffix = string.Empty;
    public string FBIOSSchemeSuffix {
        get {
            return _fbIOSSchemeSuffix;
        }
    }

    /// <summary>
    /// IAPSettting
    /// </summary>
    [SerializeField]
    private bool _activateIAP = true;
    public bool ActivateIAP {
        get {
            return _activateIAP;
        }
    }

    [SerializeField]
    private IAPSettings.Type _iapType;
    public IAPSettings.Type IapType {
        get {
            return _iapType;
        }
    }

    [SerializeField]
    private string _iapGoogleKey = string.Empty;
    public string IapGoogleKey {
        get {
            return _iapGoogleKey;
        }
    }

    /// <summary>
    /// Both IAP arrays have no initializer and are returned as stored, not copied; nothing here
    /// checks that they have the same length.
    /// </summary>
    [SerializeField]
    string[] _iapID;
    [SerializeField]
    string[] _iapName;
    public string[] GetIapID(){
        return _iapID;
    }
    public string[] GetIapName(){
        return _iapName;
    }
    
    //keystore
    [SerializeField]
    private string _keystoreName = string.Empty;
    public string KeystoreName {
        get {
            return _keystoreName;
        }
    }

    [SerializeField]
    private string _keystorePass = string.Empty;
    public string KeystorePass {
        get {
            return _keystorePass;
        }
    }
    
    [SerializeField]
    private string _keyaliasName = string.Empty;
    public string KeyaliasName {
        get {
            return _keyaliasName;
        }
    }
    
    [SerializeField]
    private string _keyaliasPass = string.Empty;
    public string KeyaliasPass {
        get {
            return _keyaliasPass;
        }
    }

	#region Cache
    /// <summary>
    /// The Cache values have getters only; nothing in this class updates them.
    /// </summary>
    [SerializeField]
    private string _lastDirectory = string.Empty;
    public string LastDirectory {
        get {
            return _lastDirectory;
        }
    }

    [SerializeField]
    private string _lastFileName = string.Empty;
    public string LastFileName {
        get {
            return _lastFileName;
        }
    }

    /// <summary>
    /// Defaults to 1.0f, while the other cache values default to empty strings.
    /// </summary>
    [SerializeField]
    private float _labelScale = 1.0f;
    public float LabelScale {
        get {
            return _labelScale;
        }
    }
    #endregion
}
