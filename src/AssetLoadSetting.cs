using System.IO;

/// <summary>
/// Where asset bundles come from, as the region's ABSType says, and the folder of the bytes bundles.
/// </summary>
public class AssetLoadSetting {
    public enum Type {
        Project,
        Client,
        Server,
    }

    public static bool isFromProject {
        get {
            return GameSetting.Region.ABSType == Type.Project;
        }
    }

    public static bool isFromClient {
        get {
            return GameSetting.Region.ABSType == Type.Client;
        }
    }

    public static bool isDownLoadFromServer {
        get {
            return GameSetting.Region.ABSType == Type.Server;
        }
    }

    /// <summary>
    /// The region's FolderABSave under MyAssetBundle.GetSavePath(), created when missing.
    /// </summary>
    public static string BytesPath {
        get {
            string path = MyAssetBundle.GetSavePath() + "/" + GameSetting.Region.FolderABSave;
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
