/*
 * Raises OnHardwareBackButtonClicked on each frame the Escape key goes down, when the event has
 * listeners. Start hides the virtual touch controls. Each game start shows them again only when
 * the saved control method is 2, and nothing in this class hides them after that.
 */
using InControl;
using UnityEngine;

/// <summary>
/// Reads the device's back key and shows or hides the virtual touch controls (control method 2).
/// </summary>
public class InputsManager : MonoBehaviour {
    public delegate void HardwareBackButtonClicked();
    public static event HardwareBackButtonClicked OnHardwareBackButtonClicked;

    void OnEnable () {
        UIManager.OnGameStarted += OnGameStarted;
    }

    void OnDisable () {
        UIManager.OnGameStarted -= OnGameStarted;
    }

    void Start () {
        SetVirtualTouchControls(false);
    }

    void Update () {
        if (Input.GetKeyDown(KeyCode.Escape) && OnHardwareBackButtonClicked != null)
            OnHardwareBackButtonClicked();
    }

    void OnGameStarted () {
        if (Manager.instance.dataManager.settingsControlMethod == 2)
            SetVirtualTouchControls(true);
    }

    public void SetVirtualTouchControls (bool _visible) {
        TouchManager.ControlsEnabled = _visible;
    }
}
