// Stand-ins for the ad services: the banner and the rewarded video fetch and show no ad; they keep
// their state and log each call.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        public readonly string adUnitId;
        public bool isShown { get; private set; }
        public bool isDestroyed { get; private set; }

        public BannerView(string adUnitId)
        {
            this.adUnitId = adUnitId;
            Debug.Log("banner " + adUnitId + " created");
        }

        public void Show()
        {
            isShown = true;
            Debug.Log("banner shown");
        }

        public void Hide()
        {
            isShown = false;
            Debug.Log("banner hidden");
        }

        public void Destroy()
        {
            isShown = false;
            isDestroyed = true;
            Debug.Log("banner destroyed");
        }
    }
}

namespace Supersonic
{
    public static class Agent
    {
        public static int rewardedVideoRequests;

        public static void showRewardedVideo()
        {
            rewardedVideoRequests++;
            Debug.Log("rewarded video requested");
        }
    }
}
