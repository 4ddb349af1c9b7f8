using UnityEngine;

/// <summary>
/// A player in the game: its fish and the UI objects that follow it.
/// </summary>
public class Player {
    public PlayerDataScript playerDataScript;
    public PlayerScript playerScript;
    public Transform playerTransform;
    public RectTransform nametag;
    public RectTransform mapmarker;
    public RectTransform crosshair;
}
