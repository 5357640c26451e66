// Stands in for the ad network: a rewarded video is always there and always watched to the end.
using System;
using UnityEngine;

public class AdManager {
    public static AdManager Instance { get; } = new AdManager();

    public bool CheckShowRewardedVideo() { return true; }

    public void ShowRewardedVideo(Action success, Action fail) {
        Debug.Log("[Ads] Rewarded video shown");
        success();
    }
}
