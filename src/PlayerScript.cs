/*
 * Moves a fish each frame along the heading held in its PlayerDataScript, recharges its boost, and
 * writes score, level, powerup and death changes to that same shared data. Update does work only
 * while the data's state is 1, and PickupPowerup, UsePowerup and Die check that state too, so this
 * one field gates movement, powerups and dying. A powerup runs as the UsingPowerup coroutine for
 * powerupDuration seconds; Die stops it and sets state 3, and PlayDeath sets state 0 after
 * deathDuration. For the local player, score changes are also copied to the GameManager, and each
 * change raises its static event. Awake must run first, since every other method reads the cached
 * PlayerDataScript.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A player's fish: it swims along its heading, recharges its boost, and takes what the game world
/// does to it through one public entry point each. The events are raised for the local player.
/// </summary>
public class PlayerScript : MonoBehaviour {
    /// <summary>
    /// These events are static, so every fish shares one handler list; the isLocalPlayer checks
    /// keep the other fish from raising them.
    /// </summary>
    public delegate void PlayerScoreIncreased(int _score);
    public static event PlayerScoreIncreased OnPlayerScoreIncreased;

    public delegate void PlayerScoreDecreased(int _score);
    public static event PlayerScoreDecreased OnPlayerScoreDecreased;

    public delegate void PlayerPowerupActivated();
    public static event PlayerPowerupActivated OnPlayerPowerupActivated;

    public delegate void PlayerPowerupDeactivated();
    public static event PlayerPowerupDeactivated OnPlayerPowerupDeactivated;

    public delegate void PlayerLevelUpped(byte _newLevel);
    public static event PlayerLevelUpped OnPlayerLevelUpped;

    /// <summary>
    /// Die fills _size with the fish's level, not its score.
    /// </summary>
    public delegate void PlayerDied(int _size, Powerup _powerupThatKilled);
    public static event PlayerDied OnPlayerDied;

    public bool isLocalPlayer;
    public float boost; //0..100
    public float boostRechargePerSecond = 20;
    public float speed = 2;
    public float powerupDuration = 5;
    public float deathDuration = 1;
    public PlayerFXLaserScript playerFXLaserScript;
    private PlayerDataScript playerDataScript;
    /// <summary>
    /// Set while UsingPowerup is waiting; it stops UsePowerup from starting a second run.
    /// </summary>
    private bool powerupActive;

    void Awake () {
        playerDataScript = GetComponent<PlayerDataScript>();
    }

    void Update () {
        if (playerDataScript.state != 1)
            return;

        boost = Mathf.Min(100, boost + boostRechargePerSecond * Time.deltaTime);

        //Swim along the heading; turn around at the world's border
        float heading = (playerDataScript.rot - 90) * Mathf.Deg2Rad;
        // rot 0 heads down, (0,-1), and rot 90 heads right, (1,0); at speed 2 and 0.02 s per
        // frame, the step is 0.04 units.
        Vector3 position = transform.position + new Vector3(Mathf.Cos(heading), Mathf.Sin(heading)) * (speed * Time.deltaTime);
        Vector2 bottomLeft = Manager.instance.gameManager.GetWorldBorderBottomLeft();
        Vector2 topRight = Manager.instance.gameManager.GetWorldBorderTopRight();
        // Outside the border the fish does not move this frame and rot turns back by half a
        // circle, e.g. 300 to 120.
        if (position.x < bottomLeft.x || position.x > topRight.x || position.y < bottomLeft.y || position.y > topRight.y)
            playerDataScript.rot = (playerDataScript.rot + 180) % 360;
        else
            transform.position = position;
    }

    public void IncreaseScore (int _points) {
        playerDataScript.score += _points;
        if (isLocalPlayer) {
            Manager.instance.gameManager.playerScore = playerDataScript.score;
            if (OnPlayerScoreIncreased != null)
                OnPlayerScoreIncreased(playerDataScript.score);
        }
    }

    public void DecreaseScore (int _points) {
        // Floors at 0: a score of 5 minus 8 points gives 0, not -3.
        playerDataScript.score = Math.Max(0, playerDataScript.score - _points);
        if (isLocalPlayer) {
            Manager.instance.gameManager.playerScore = playerDataScript.score;
            if (OnPlayerScoreDecreased != null)
                OnPlayerScoreDecreased(playerDataScript.score);
        }
    }

    public void LevelUp () {
        playerDataScript.level++;
        if (isLocalPlayer && OnPlayerLevelUpped != null)
            OnPlayerLevelUpped(playerDataScript.level);
    }

    /// <summary>
    /// The fish touched a powerup pickup: the local player's roulette chooses what it gets.
    /// </summary>
    public void PickupPowerup () {
        if (isLocalPlayer && playerDataScript.state == 1)
            Manager.instance.uiManager.SelectRandomPowerup();
    }

    /// <summary>
    /// Uses the held powerup; it wears off after powerupDuration seconds.
    /// </summary>
    public void UsePowerup () {
        // Started by name so that Die's StopCoroutine("UsingPowerup") can stop it.
        if (playerDataScript.powerup != 0 && !powerupActive && playerDataScript.state == 1)
            StartCoroutine("UsingPowerup");
    }

    IEnumerator UsingPowerup () {
        powerupActive = true;
        // Only Boost has an effect here, filling boost; the other powerups only set powerupActive.
        if (playerDataScript.powerup == (byte)Powerup.Boost)
            boost = 100;
        if (isLocalPlayer && OnPlayerPowerupActivated != null)
            OnPlayerPowerupActivated();

        yield return new WaitForSeconds(powerupDuration);

        powerupActive = false;
        playerDataScript.powerup = 0;
        if (isLocalPlayer && OnPlayerPowerupDeactivated != null)
            OnPlayerPowerupDeactivated();
    }

    public void Die (Powerup _powerupThatKilled) {
        if (playerDataScript.state != 1)
            return;
        // When stopped early, the coroutine never reaches the end that raises
        // OnPlayerPowerupDeactivated.
        StopCoroutine("UsingPowerup");
        powerupActive = false;
        playerDataScript.powerup = 0;
        playerDataScript.state = 3;
        if (isLocalPlayer && OnPlayerDied != null)
            OnPlayerDied(playerDataScript.level, _powerupThatKilled);
        StartCoroutine(PlayDeath());
    }

    IEnumerator PlayDeath () {
        yield return new WaitForSeconds(deathDuration);
        // The fish goes from state 1 through 3 to 0; nothing in this class sets it back to 1.
        playerDataScript.state = 0;
    }
}
