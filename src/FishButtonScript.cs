using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A fish list button: a click is passed on with the fish's id.
/// </summary>
public class FishButtonScript : MonoBehaviour {
    public delegate void FishButtonClicked(int _fish, RectTransform _rect);
    public static event FishButtonClicked OnFishButtonClicked;

    void Awake () {
        GetComponent<Button>().onClick.AddListener(OnClicked);
    }

    void OnClicked () {
        if (OnFishButtonClicked != null)
            OnFishButtonClicked(GetComponent<UIInventoryItemButton>().fishId, GetComponent<RectTransform>());
    }
}
