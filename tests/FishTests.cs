/*
 * Drives the fish-selection submenu through host commands and checks that its scroll grid mirrors
 * the inventory, that the chosen fish is saved and refocused, and that Back keeps the old choice.
 * Items reads the item buttons under the grid in child order, and Focused asks the scroll view for
 * its focused child, which counts from 1 like each item's index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FishTests : Game {
    const string Grid = "Main Menu Mobile/Select Fish Submenu/Scroll View/Content/Grid";

    static UIInventoryItemButton[] Items() {
        return Find(Grid).Cast<Transform>().Select(t => t.GetComponent<UIInventoryItemButton>()).ToArray();
    }

    static int Focused() {
        return Find("Main Menu Mobile/Select Fish Submenu/Scroll View").GetComponent<UIInventoryScrollView>().GetFocusedChild();
    }

    [Fact]
    public void ChosenFishIsSavedAndFocusedNextTime() {
        Host.Start(true);
        Do("click Fish Button");
        Fish[] inventory = manager.inventoryManager.GetInventoryFish();
        UIInventoryItemButton[] items = Items();
        Assert.True(inventory.Length >= 2);
        Assert.Equal(inventory.Length, items.Length);
        // Each button's 1-based index, fish id and skin must match the inventory entry at the same
        // position, and the fish model must be parented under its button.
        for (int i = 0; i < items.Length; i++) {
            Assert.Equal(i + 1, items[i].index);
            Assert.Equal(inventory[i].id, items[i].fishId);
            Assert.Equal(inventory[i].skin, items[i].fish.GetComponent<FishScript>().skin);
            Assert.Equal(items[i].transform, items[i].fish.transform.parent);
        }
        Assert.Equal(1, Focused());

        // One drag moves focus from the first item to the last, so the saved fish is the final
        // inventory entry.
        Do("drag Scroll View 1");
        Assert.Equal(items.Length, Focused());
        Do("click OK Button");
        Assert.True(Shown("Main Submenu"));
        Assert.Equal(inventory[items.Length - 1].id, manager.dataManager.playerFish);
        Assert.Equal(inventory[items.Length - 1].id, PlayerPrefs.GetInt("playerFish"));

        Do("click Fish Button");
        Assert.Equal(items.Length, Focused());
    }

    [Fact]
    public void BackKeepsTheFishAndGivesPooledObjectsBack() {
        Host.Start(true);
        Do("click Fish Button");
        // Collects every button and fish object handed out, so the second visit can prove the very
        // same pooled objects come back.
        HashSet<GameObject> taken = new HashSet<GameObject>(Items().SelectMany(i => new[] { i.gameObject, i.fish }));
        Do("drag Scroll View 1", "click Back Button");
        Assert.True(Shown("Main Submenu"));
        Assert.Equal(1, manager.dataManager.playerFish);
        Assert.Equal(0, Find(Grid).childCount);
        Assert.All(taken, o => Assert.False(o.activeSelf));

        Do("click Fish Button");
        Assert.True(taken.SetEquals(Items().SelectMany(i => new[] { i.gameObject, i.fish })));
        Assert.Equal(1, Focused());
    }
}
