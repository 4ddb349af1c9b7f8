/*
 * Gives every script one static access point, Manager.instance, to the game's manager components.
 * Awake sets instance and looks up each of the fourteen managers with GetComponent on this same
 * object, so all of them must sit there; a missing one leaves its field null. Scripts that use
 * Manager.instance in their own Awake, such as AudioManager loading its saved switches, depend on
 * this Awake having run first.
 */
using UnityEngine;

/// <summary>
/// Holds the game's managers, all components of the Manager object, for the other scripts to
/// reach through Manager.instance.
/// </summary>
public class Manager : MonoBehaviour {
    public static Manager instance;

    public UIManager uiManager;
    public GameManager gameManager;
    public DataManager dataManager;
    public StorageManager storageManager;
    public AudioManager audioManager;
    public InputsManager inputsManager;
    public NetworkingManager networkingManager;
    public InventoryManager inventoryManager;
    public PoolManager poolManager;
    public InAppPurchaseManager inAppPurchaseManager;
    public AchievementManager achievementManager;
    public AnalyticsManager analyticsManager;
    public AdManager adManager;
    public UniShare uniShare;

    void Awake () {
        instance = this;
        uiManager = GetComponent<UIManager>();
        gameManager = GetComponent<GameManager>();
        dataManager = GetComponent<DataManager>();
        storageManager = GetComponent<StorageManager>();
        audioManager = GetComponent<AudioManager>();
        inputsManager = GetComponent<InputsManager>();
        networkingManager = GetComponent<NetworkingManager>();
        inventoryManager = GetComponent<InventoryManager>();
        poolManager = GetComponent<PoolManager>();
        inAppPurchaseManager = GetComponent<InAppPurchaseManager>();
        achievementManager = GetComponent<AchievementManager>();
        analyticsManager = GetComponent<AnalyticsManager>();
        adManager = GetComponent<AdManager>();
        uniShare = GetComponent<UniShare>();
    }
}
