using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Holds the level's ad banner. LevelManager requests it at start and shows, hides and destroys it.
/// </summary>
public class ShowAdMobBanner : MonoBehaviour
{
    public string adUnitId;
    public BannerView bannerView;

    public void RequestBanner()
    {
        bannerView = new BannerView(adUnitId);
    }
}
