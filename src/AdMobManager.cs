using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// The one banner at the bottom of the screen, shown on the title and the result screen.
/// </summary>
public class AdMobManager : MonoBehaviour
{
    private const string BANNER_AD_UNIT_ID = "banner_bottom";

    // The banner outlives scene loads, so it is made once per run.
    private static BannerView bannerView;

    private void Awake()
    {
        if (bannerView == null)
        {
            bannerView = new BannerView(BANNER_AD_UNIT_ID, AdSize.Banner, AdPosition.Bottom);
            bannerView.LoadAd(new AdRequest.Builder().Build());
            bannerView.Hide();
        }
    }

    public void ShowBannerAd()
    {
        bannerView.Show();
    }

    public void HideBannerAd()
    {
        bannerView.Hide();
    }
}
