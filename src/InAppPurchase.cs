/// <summary>
/// Carries a bought item's store id in OnInAppPurchaseSuccess events.
/// </summary>
public class InAppPurchase {
    public string id;
}
