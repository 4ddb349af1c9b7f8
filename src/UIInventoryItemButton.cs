using UnityEngine;

/// <summary>
/// A button of the fish list; index is 1-based.
/// </summary>
public class UIInventoryItemButton : MonoBehaviour {
    public int index;
    public int fishId;
    public GameObject fish;
}
