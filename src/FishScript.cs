/*
 * Stores a fish object's skin and renames the object after it.
 */
using UnityEngine;

public class FishScript : MonoBehaviour {
    public int skin;

    public void SetSkin (int _skin) {
        skin = _skin;
        name = "Fish Skin " + _skin;
    }
}
