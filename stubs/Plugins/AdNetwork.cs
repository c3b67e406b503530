// Stand-in for the ad network plug-in: ads are reported to the host instead of being shown, and a
// rewarded video counts as watched.
using System;
using UnityEngine;

namespace Ads
{
    public static class AdNetwork
    {
        public static void ShowInterstitial(string placement)
        {
            EngineHost.Report("ad: interstitial " + placement);
        }

        public static void ShowRewardedVideo(Action<bool> onClosed)
        {
            EngineHost.Report("ad: rewarded video watched");
            onClosed(true);
        }
    }
}
