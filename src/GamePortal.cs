/*
 * Gives static read-only shortcuts to UCStats's TrackContent and PurchaseCoin values, so callers
 * can reach them through GamePortal, which extends UniCloud.
 */
using UnityEngine;

/// <summary>
/// GamePortal UniCloud version.
/// </summary>
public class GamePortal : UniCloud {
    #region     TrackContent
    public static com.pritadex.unicloud.unitysdk.UCTrackContent constantTrackingContent {
        get {
            return com.pritadex.unicloud.unitysdk.UCStats.TrackContent;
        }
    }

    public static com.pritadex.unicloud.unitysdk.UCTrackContent.PurchaseCoin constantPC {
        get {
            return com.pritadex.unicloud.unitysdk.UCStats.PurchaseCoin;
        }
    }
    #endregion
}
