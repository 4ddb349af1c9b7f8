using UnityEngine;

/// <summary>
/// What is known of a player. State: 0 dead, 1 can be attacked, 3 playing its own death.
/// </summary>
public class PlayerDataScript : MonoBehaviour {
    public int state;
    public string nickname = string.Empty;
    public int score;
    public float rot; //heading in degrees, 90 points along +x
    public byte level = 1;
    public byte powerup; //the Powerup held, 0 for none
}
