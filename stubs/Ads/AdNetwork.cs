// Stand-in for the mobile ad network SDK (banners, interstitials, rewarded videos). No ads are
// shown: banners and interstitials are only recorded, and a rewarded video completes at once
// with its reward (watching is free). Tests and the host read the recorded state back.
using System;

namespace AdNetworkStandIn
{
    public static class AdNetwork
    {
        public static int bannersCreated;
        public static bool bannerVisible;
        public static int interstitialsShown;
        public static int rewardedVideosShown;

        public static void CreateBanner()
        {
            bannersCreated++;
            Console.WriteLine("AdNetwork: banner created");
        }

        public static void SetBannerVisible(bool visible)
        {
            bannerVisible = visible;
            Console.WriteLine("AdNetwork: banner " + (visible ? "shown" : "hidden"));
        }

        public static void ShowInterstitial()
        {
            interstitialsShown++;
            Console.WriteLine("AdNetwork: interstitial shown");
        }

        /// <summary>Plays a rewarded video to its end, then calls onRewarded (may be null).</summary>
        public static void ShowRewardedVideo(Action onRewarded)
        {
            rewardedVideosShown++;
            Console.WriteLine("AdNetwork: rewarded video watched");
            if (onRewarded != null) onRewarded();
        }
    }
}
