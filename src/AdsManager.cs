using UnityEngine;
using System;

/// <summary>
/// Shows interstitials as the online settings say (every Nth request at a position) and rewarded
/// videos, through the ad network.
/// </summary>
public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;

    private OnlineConfig config;
    private int[] requestCounts = new int[3];

    void Awake()
    {
        Instance = this;
        // OnlineConfig sits on the same object and reads appkey in its Start, after this Awake.
        config = GetComponent<OnlineConfig>();
        config.appkey = Utility.OnlineConfigAppKey;
    }

    public void RequestInterstitial(AdsPosition position)
    {
        int every = 0;
        switch (position)
        {
            case AdsPosition.GameStart:
                every = config.StartAds;
                break;
            case AdsPosition.GameMiddle:
                every = config.MiddleAds;
                break;
            case AdsPosition.GameEnd:
                every = config.EndAds;
                break;
        }
        requestCounts[(int)position]++;
        if (every <= 0 || requestCounts[(int)position] % every != 0)
        {
            return;
        }
        if (position == AdsPosition.GameMiddle && UnityEngine.Random.Range(0, 100) >= config.MiddleAdsProp)
        {
            return;
        }
        Ads.AdNetwork.ShowInterstitial(position.ToString());
    }

    /// <summary>
    /// callback runs only when the video was watched to the end.
    /// </summary>
    public void ShowRewardAds(Action callback)
    {
        Ads.AdNetwork.ShowRewardedVideo((bool watched) => {
            if (watched)
            {
                callback();
            }
        });
    }
}
