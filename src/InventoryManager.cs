using UnityEngine;

/// <summary>
/// The fish the player can choose, in order.
/// </summary>
public class InventoryManager : MonoBehaviour {
    private Fish[] inventoryFish = {
        new Fish(1, 0),
        new Fish(2, 1),
        new Fish(3, 2),
        new Fish(4, 3)
    };

    public Fish[] GetInventoryFish () {
        return inventoryFish;
    }
}
