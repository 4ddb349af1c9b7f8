using UnityEngine;

/// <summary>
/// Shows the ads, unless remove-ads (in-app 1) was bought.
/// </summary>
public class AdManager : MonoBehaviour {
    public void ShowGameOverAd () {
        if (!Manager.instance.inAppPurchaseManager.HasPurchased(1, false))
            AdService.ShowInterstitial("GameOver");
    }
}
