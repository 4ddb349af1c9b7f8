using UnityEngine;

/// <summary>
/// The player's settings and progress, loaded from storage under the keys UIManager saves them with.
/// </summary>
public class DataManager : MonoBehaviour {
    public int settingsControlMethod; //0 = not chosen yet
    public string settingsServer = "Automatic";
    public int playerFish = 1;
    public int playerHighscore;

    void Awake () {
        StorageManager storageManager = Manager.instance.storageManager;
        // When a key is missing, each field's initializer is the default, e.g. fish 1 and server
        // "Automatic".
        settingsControlMethod = storageManager.LoadInt("settingsControlMethod", settingsControlMethod);
        settingsServer = storageManager.LoadString("settingsServer", settingsServer);
        playerFish = storageManager.LoadInt("playerFish", playerFish);
        playerHighscore = storageManager.LoadInt("playerHighscore", playerHighscore);
    }

    void Start () {
        // Left for Start so the label is set after every Awake has run.
        Manager.instance.uiManager.SetSelectedServerLabel(settingsServer);
    }

    public void SetPlayerFish (int _id) {
        playerFish = _id;
        Manager.instance.storageManager.SaveInt("playerFish", _id);
    }
}
