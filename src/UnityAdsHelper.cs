using UnityEngine;
using UnityEngine.Advertisements;
using System;

/// <summary>
/// Shows rewarded videos and grants their rewards: "CoinX2" on the result screen adds this run's coins
/// again, "Shop" gives free diamonds and starts the wait until the next free ad.
/// </summary>
public class UnityAdsHelper : MonoBehaviour
{
    private const string REWARDED_PLACEMENT = "rewardedVideo";
    private const int SHOP_REWARD_DIAMOND = 5;
    private const int SHOP_WAIT_MINUTES = 30;

    public void ShowRewardedAd(string reward)
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = (ShowResult result) =>
        {
            HandleShowResult(reward, result);
        };
        Advertisement.Show(REWARDED_PLACEMENT, options);
    }

    private void HandleShowResult(string reward, ShowResult result)
    {
        // Only an ad watched to the end is rewarded.
        if (result != ShowResult.Finished)
        {
            ScenesManager.message.text = Localization.Instance.GetLocalString("shop_adfail");
            ScenesManager.message.color = Color.white;
            return;
        }

        switch (reward)
        {
            case "CoinX2":
                Global.COIN += CharController.currentCoin;
                ScenesManager.resultCoin.text = string.Format("{0}\n(+{1})", Global.COIN, CharController.currentCoin * 2);

                // As after a later death with the ad seen: the AD button goes and Title takes the centre.
                ScenesManager.isCoinAdViewing = true;
                ScenesManager.adButton.SetActive(false);
                ScenesManager.titleButton.transform.localPosition = new Vector2(0, ScenesManager.titleButton.transform.localPosition.y);
                break;

            case "Shop":
                Global.DIAMOND += SHOP_REWARD_DIAMOND;
                ScenesManager.shopDiamondText.text = string.Format("{0:#,###0}", Global.DIAMOND);

                // Stored in the format ScenesManager.Start reads back.
                ScenesManager.finishTime = DateTime.UtcNow.AddMinutes(SHOP_WAIT_MINUTES);
                PlayerPrefs.SetString("DiamondAdTime", ScenesManager.finishTime.ToString("yyyy/MM/dd HH:mm:ss"));
                break;

            default:
                break;
        }

        ScenesManager.gpgsActivation.SaveData();
    }
}
