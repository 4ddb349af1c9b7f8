using UnityEngine;

/// <summary>
/// The fish's laser beam; the beam object's length is its vertical scale.
/// </summary>
public class PlayerFXLaserScript : MonoBehaviour {
    public GameObject beam;

    public float GetBeamSize () {
        return beam.transform.localScale.y;
    }
}
