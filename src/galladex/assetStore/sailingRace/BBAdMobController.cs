using System.Collections;
using AdNetworkStandIn;
using GallaDexHeliproject;
using UnityEngine;
using UnityEngine.UI;

namespace galladex.assetStore.sailingRace
{
    /// <summary>
    /// The game's use of the ad network: banners, interstitials and rewarded videos. A rewarded
    /// video watched to the end gives coinsForRewardedVideo coins, saved on the server.
    /// </summary>
    public class BBAdMobController : MonoBehaviour
    {
        public float coinsForRewardedVideo = 500f;

        public static void newBannerInstace(bool _show)
        {
            AdNetwork.CreateBanner();
            showBanner(_show);
        }

        public static void showBanner(bool _show)
        {
            AdNetwork.SetBannerVisible(_show);
        }

        public static void showInterstitial()
        {
            AdNetwork.ShowInterstitial();
        }

        public static void showRewardesVideo()
        {
            AdNetwork.ShowRewardedVideo(null);
        }

        public IEnumerator showRewardesVideoNotStatic(Button _button)
        {
            // Both are turned off so another press cannot start a second video; both come back on
            // at the end, whatever happened.
            _button.interactable = false;
            _button.GetComponent<BBUIButtonMessageForUUI>().enabled = false;

            bool rewarded = false;
            AdNetwork.ShowRewardedVideo(() => rewarded = true);

            // This is true here only if ShowRewardedVideo ran the callback before returning.
            if (rewarded)
            {
                // The new total is sent, not the increment: 1200 coins plus 500 sends 1700.
                float newVal = GlobalPlayerData.playerCoins + coinsForRewardedVideo;

                WebManagement.loginAccessResult = WebManagement.LoginAccessResult.OnWorking;
                yield return StartCoroutine(WebManagement.ie_addCoins(newVal));
                yield return new WaitUntil(() => WebManagement.loginAccessResult != WebManagement.LoginAccessResult.OnWorking);

                if (WebManagement.loginAccessResult == WebManagement.LoginAccessResult.JobDone)
                {
                    // Local coins change only after the server answers JobDone.
                    GlobalPlayerData.playerCoins = newVal;
                }
            }

            _button.interactable = true;
            _button.GetComponent<BBUIButtonMessageForUUI>().enabled = true;
        }
    }
}
