/*
 * Keeps deactivated objects in stacks, one per fish skin plus one each for inventory buttons and
 * player names, and hands out the last one stored before creating any new object. Store
 * deactivates an object and parents it under the pool; Take pops and reactivates it but leaves
 * setting its parent to the caller.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reuses the objects given back to it and creates new ones when it has none.
/// </summary>
public class PoolManager : MonoBehaviour {
    private Dictionary<int, Stack<GameObject>> fishBySkin = new Dictionary<int, Stack<GameObject>>();
    private Stack<GameObject> uiInventoryItemButtons = new Stack<GameObject>();
    private Stack<GameObject> uiPlayerNames = new Stack<GameObject>();

    public GameObject GetFishBySkin (int _skin) {
        // A skin that was never returned has no stack yet, so it falls through to creating a new
        // fish.
        if (fishBySkin.ContainsKey(_skin) && fishBySkin[_skin].Count > 0)
            return Take(fishBySkin[_skin]);
        GameObject fish = new GameObject("Fish");
        fish.AddComponent<FishScript>().SetSkin(_skin);
        return fish;
    }

    public void ReturnFish (int _skin, GameObject _fish) {
        if (!fishBySkin.ContainsKey(_skin))
            fishBySkin[_skin] = new Stack<GameObject>();
        // The fish is filed under _skin as given; nothing checks that this matches the fish's own
        // skin.
        Store(fishBySkin[_skin], _fish);
    }

    public GameObject GetUIInventoryItemButton () {
        if (uiInventoryItemButtons.Count > 0)
            return Take(uiInventoryItemButtons);
        return new GameObject("Fish Item Button", typeof(RectTransform), typeof(Button), typeof(UIInventoryItemButton), typeof(FishButtonScript));
    }

    public void ReturnUIInventoryItemButton (GameObject _button) {
        Store(uiInventoryItemButtons, _button);
    }

    public GameObject GetUIPlayerName () {
        if (uiPlayerNames.Count > 0)
            return Take(uiPlayerNames);
        return new GameObject("Player Name", typeof(RectTransform), typeof(TextMeshProUGUI));
    }

    public void ReturnUIPlayerName (GameObject _playerName) {
        Store(uiPlayerNames, _playerName);
    }

    GameObject Take (Stack<GameObject> _pool) {
        GameObject pooled = _pool.Pop();
        pooled.SetActive(true);
        return pooled;
    }

    void Store (Stack<GameObject> _pool, GameObject _object) {
        _object.SetActive(false);
        _object.transform.SetParent(transform);
        // An object stored twice is pushed twice, so two later takes can return the same object.
        _pool.Push(_object);
    }
}
