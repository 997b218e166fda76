using System;
using UnityEngine;
using Heyzap;

/// <summary>
/// Starts the ad network and keeps a rewarded video fetched. ShowRewardedAd answers true only when
/// the video played to its end.
/// </summary>
public class HayZapObject : MonoBehaviour {
    public string publisherID;
    static Action<bool> onAdResult;

    void Start()
    {
        HeyzapAds.Start(publisherID, HeyzapAds.FLAG_NO_OPTIONS);
        HZIncentivizedAd.SetDisplayListener(OnAdState);
        HZIncentivizedAd.Fetch();
    }

    public static void ShowRewardedAd(Action<bool> onResult)
    {
        if (!HZIncentivizedAd.IsAvailable())
        {
            onResult(false);
            return;
        }
        onAdResult = onResult;
        HZIncentivizedAd.Show();
    }

    /// <summary>
    /// The result state comes before "hide", so a hide or failure with no result means the video
    /// was cut short. The next video is fetched after each show.
    /// </summary>
    static void OnAdState(string state, string tag)
    {
        if (state == "incentivized_result_complete")
            Finish(true);
        else if (state == "incentivized_result_incomplete" || state == "hide" || state == "failed")
            Finish(false);
    }

    static void Finish(bool result)
    {
        Action<bool> action = onAdResult;
        onAdResult = null;
        if (action == null)
            return;
        HZIncentivizedAd.Fetch();
        action(result);
    }
}
