using UnityEngine;

/// <summary>
/// Saves and loads the player's settings and progress on the device.
/// </summary>
public class StorageManager : MonoBehaviour {
    public void SaveInt (string _key, int _value) {
        PlayerPrefs.SetInt(_key, _value);
    }

    public void SaveString (string _key, string _value) {
        PlayerPrefs.SetString(_key, _value);
    }

    public int LoadInt (string _key, int _default) {
        return PlayerPrefs.GetInt(_key, _default);
    }

    public string LoadString (string _key, string _default) {
        return PlayerPrefs.GetString(_key, _default);
    }
}
