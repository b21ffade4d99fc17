/// <summary>
/// The region's in-app purchase store and its key.
/// </summary>
public class IAPSettings {
    public enum Type {
        Google,
    }

    public static string GoogleKey {
        get {
            return GameSetting.Region.IapGoogleKey;
        }
    }
}
