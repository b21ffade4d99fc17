using UnityEngine;

/// <summary>
/// The region's values, from the RegionSetting asset in Resources/GameSetting; if none is found, a
/// default in-memory instance is used instead.
/// </summary>
public class GameSetting {
    public enum TypeLanguage {
        TW,
    }

    public enum TypeLogin {
    }

    static RegionSetting region;

    public static RegionSetting Region {
        get {
            if (region == null) {
                region = Resources.Load("GameSetting/RegionSetting") as RegionSetting;
                if (region == null) {
                    Debug.Log("***Create new RegionSetting***");
                    region = ScriptableObject.CreateInstance<RegionSetting>();
                }
            }
            return region;
        }
    }

    public static string URLServer {
        get {
            return Region.URLServer;
        }
    }

    public static string Version {
        get {
            return Region.BundleVersion;
        }
    }

    public static string GameID {
        get {
            return Region.GameID;
        }
    }

    public static string LanguageTypeToString() {
        return Region.Language.ToString();
    }
}
