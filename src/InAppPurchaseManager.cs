using UnityEngine;

/// <summary>
/// Buys the in-app purchases (1-based: in-app 1 removes the ads) from the store and remembers them
/// on the device.
/// </summary>
public class InAppPurchaseManager : MonoBehaviour {
    public delegate void InAppPurchaseSuccess(InAppPurchase _inAppPurchase);
    public static event InAppPurchaseSuccess OnInAppPurchaseSuccess;

    public string[] inAppPurchaseIds = { "remove_ads" };

    public string GetInAppPurchaseId (int _index) {
        return inAppPurchaseIds[_index - 1];
    }

    /// <summary>
    /// Whether the purchase is saved on this device; _default when nothing was saved for it.
    /// </summary>
    public bool HasPurchased (int _index, bool _default) {
        return Manager.instance.storageManager.LoadInt("inAppPurchase-" + GetInAppPurchaseId(_index), _default ? 1 : 0) == 1;
    }

    /// <summary>
    /// The store's answer closes the overlay that was shown while it was asked.
    /// </summary>
    public void Buy (int _index) {
        string id = GetInAppPurchaseId(_index);
        StoreService.Purchase(id, this, delegate (bool _paid) {
            Manager.instance.uiManager.HideOverlay();
            if (_paid) {
                Manager.instance.storageManager.SaveInt("inAppPurchase-" + id, 1);
                if (OnInAppPurchaseSuccess != null)
                    OnInAppPurchaseSuccess(new InAppPurchase { id = id });
            }
        });
    }
}
