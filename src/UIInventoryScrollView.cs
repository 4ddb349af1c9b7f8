using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fish list's scroll view: the item at the scroll position is the focused one.
/// </summary>
public class UIInventoryScrollView : MonoBehaviour {
    private UIInventoryItemButton[] items = new UIInventoryItemButton[0];

    /// <summary>
    /// Scrolls to the item of _focusedFishId.
    /// </summary>
    public void InitScrollView (UIInventoryItemButton[] _items, int _focusedFishId) {
        items = _items;
        int focused = Math.Max(Array.FindIndex(items, item => item != null && item.fishId == _focusedFishId), 0);
        GetComponent<ScrollRect>().horizontalNormalizedPosition = items.Length > 1 ? focused / (float)(items.Length - 1) : 0;
    }

    /// <summary>
    /// The focused item, 1-based.
    /// </summary>
    public int GetFocusedChild () {
        if (items.Length < 2)
            return 1;
        return (int)Math.Round(GetComponent<ScrollRect>().horizontalNormalizedPosition * (items.Length - 1)) + 1;
    }
}
