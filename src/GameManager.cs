using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Runs a game: spawns the local player when a game starts (in local mode at once, online once the
/// room is joined) and one player for each other player in the room, keeps the local player's name,
/// powerup and score, ends the game when the local player dies, and clears the players when the game
/// is left.
/// </summary>
public class GameManager : MonoBehaviour {
    public GameState gameState = GameState.MainMenu;
    public bool localMode; //play alone, without the server
    public string gameVersion = "1.0";
    public Vector2 worldBorderBottomLeft = new Vector2(-50, -50);
    public Vector2 worldBorderTopRight = new Vector2(50, 50);
    public float laserBeamSize = 6;
    public int maxPowerups = 5; //pickups kept in the world by the master client
    public List<Player> players = new List<Player>();
    public Player localPlayer;
    public int playerScore;
    public bool newHighscore;
    private List<GameObject> powerups = new List<GameObject>();
    private bool waitingForShareScreenshot;

    /// <summary>
    /// Paired with OnDisable, so a disabled manager gets no events and re-enabling adds no
    /// duplicates.
    /// </summary>
    void OnEnable () {
        UIManager.OnGameStarted += OnGameStarted;
        UIManager.OnPlayerNickNameChanged += OnPlayerNickNameChanged;
        UIManager.OnPowerupSelected += SetPlayerPowerup;
        PlayerScript.OnPlayerDied += OnPlayerDied;
        NetworkingManager.OnMultiplayerRoomJoined += OnMultiplayerRoomJoined;
        NetworkingManager.OnMultiplayerRoomLeft += ClearEnvironment;
        UniShare.OnScreenshotCaptured += OnScreenshotCaptured;
    }

    void OnDisable () {
        UIManager.OnGameStarted -= OnGameStarted;
        UIManager.OnPlayerNickNameChanged -= OnPlayerNickNameChanged;
        UIManager.OnPowerupSelected -= SetPlayerPowerup;
        PlayerScript.OnPlayerDied -= OnPlayerDied;
        NetworkingManager.OnMultiplayerRoomJoined -= OnMultiplayerRoomJoined;
        NetworkingManager.OnMultiplayerRoomLeft -= ClearEnvironment;
        UniShare.OnScreenshotCaptured -= OnScreenshotCaptured;
    }

    public bool IsLocalMode () {
        return localMode;
    }

    public string GetGameVersion () {
        return gameVersion;
    }

    public Vector2 GetWorldBorderBottomLeft () {
        return worldBorderBottomLeft;
    }

    public Vector2 GetWorldBorderTopRight () {
        return worldBorderTopRight;
    }

    void OnGameStarted () {
        // Online, the local player is spawned when the room is joined instead.
        if (localMode)
            SpawnLocalPlayer();
    }

    void OnMultiplayerRoomJoined () {
        SpawnLocalPlayer();
        // These are the players already in the room; later arrivals come through
        // OnPhotonPlayerConnected.
        foreach (PhotonPlayer otherPlayer in PhotonNetwork.otherPlayers)
            AddPlayer(otherPlayer.NickName, false);
    }

    /// <summary>
    /// Photon calls this by name. It is ignored before the local player exists, because joining the
    /// room adds everyone present then.
    /// </summary>
    void OnPhotonPlayerConnected (PhotonPlayer _otherPlayer) {
        if (localPlayer != null)
            AddPlayer(_otherPlayer.NickName, false);
    }

    void SpawnLocalPlayer () {
        localPlayer = AddPlayer(Manager.instance.uiManager.GetPlayerNickName(), true);
        // Resets the new player's data and moves it to another random place.
        RespawnPlayer();
    }

    Player AddPlayer (string _nickname, bool _local) {
        UIManager uiManager = Manager.instance.uiManager;
        Player player = new Player();
        GameObject fish = new GameObject(_local ? "Local Player" : "Player");
        player.playerTransform = fish.transform;
        player.playerDataScript = fish.AddComponent<PlayerDataScript>();
        player.playerDataScript.nickname = _nickname;
        // State 1: can be attacked.
        player.playerDataScript.state = 1;
        player.playerScript = fish.AddComponent<PlayerScript>();
        player.playerScript.isLocalPlayer = _local;
        fish.transform.position = GetRandomWorldPosition();

        GameObject beam = new GameObject("Laser Beam");
        beam.transform.SetParent(fish.transform);
        // Stretches the beam along its local y to laserBeamSize, 6 by default.
        beam.transform.localScale = new Vector3(1, laserBeamSize, 1);
        player.playerScript.playerFXLaserScript = fish.AddComponent<PlayerFXLaserScript>();
        player.playerScript.playerFXLaserScript.beam = beam;

        // Nametags come from the pool, and UIManager gives them back. ClearEnvironment does not
        // destroy them.
        player.nametag = Manager.instance.poolManager.GetUIPlayerName().GetComponent<RectTransform>();
        player.nametag.SetParent(uiManager.GetIngamePlayerNameGroup());
        player.nametag.GetComponent<TextMeshProUGUI>().text = _nickname;
        if (_local) {
            player.crosshair = new GameObject("Crosshair", typeof(RectTransform)).GetComponent<RectTransform>();
            player.crosshair.SetParent(uiManager.GetIngameCrosshairGroup());
            // The local map marker belongs to UIManager and is reused across games.
            player.mapmarker = uiManager.GetLocalPlayerMapMarker();
        }
        else {
            player.mapmarker = new GameObject("Map Dot", typeof(RectTransform)).GetComponent<RectTransform>();
            player.mapmarker.SetParent(uiManager.GetIngameMapGroup());
        }
        players.Add(player);
        uiManager.SetNametagToPlayerPosition(player);
        uiManager.SetMapmarkerToPlayerPosition(player);
        return player;
    }

    Vector3 GetRandomWorldPosition () {
        // Both axes stay inside the world border, ends included.
        return new Vector3(Random.Range(worldBorderBottomLeft.x, worldBorderTopRight.x), Random.Range(worldBorderBottomLeft.y, worldBorderTopRight.y), 0);
    }

    /// <summary>
    /// Brings the local player back at a new place, with score 0 and nothing held.
    /// </summary>
    public void RespawnPlayer () {
        // Needs a local player; it throws when none exists.
        PlayerDataScript playerData = localPlayer.playerDataScript;
        localPlayer.playerScript.StopAllCoroutines(); //a death still playing ends here
        playerData.state = 1;
        playerData.score = 0;
        playerData.level = 1;
        playerData.powerup = 0;
        localPlayer.playerScript.boost = 0;
        localPlayer.playerTransform.position = GetRandomWorldPosition();
        localPlayer.nametag.gameObject.SetActive(true);
        localPlayer.crosshair.gameObject.SetActive(true);
        playerScore = 0;
        newHighscore = false;
        gameState = GameState.Playing;
        Manager.instance.uiManager.SetNametagToPlayerPosition(localPlayer);
        Manager.instance.uiManager.SetMapmarkerToPlayerPosition(localPlayer);
    }

    /// <summary>
    /// The local player died: a new highscore is saved, the share screenshot taken, then the game
    /// over menu shown.
    /// </summary>
    void OnPlayerDied (int _size, Powerup _powerupThatKilled) {
        gameState = GameState.GameOver;
        localPlayer.nametag.gameObject.SetActive(false);
        localPlayer.crosshair.gameObject.SetActive(false);
        // Strictly greater, so matching the highscore does not count as a new one.
        newHighscore = playerScore > Manager.instance.dataManager.playerHighscore;
        if (newHighscore) {
            Manager.instance.dataManager.playerHighscore = playerScore;
            Manager.instance.storageManager.SaveInt("playerHighscore", playerScore);
        }
        // The flag lets only the capture after this death open the game over menu. Other captures
        // are ignored.
        waitingForShareScreenshot = true;
        Manager.instance.uiManager.TakeShareScreenshot();
    }

    void OnScreenshotCaptured () {
        if (waitingForShareScreenshot) {
            waitingForShareScreenshot = false;
            Manager.instance.uiManager.ShowGameOverMenu();
        }
    }

    void OnPlayerNickNameChanged (string _name) {
        if (localPlayer != null) {
            localPlayer.playerDataScript.nickname = _name;
            localPlayer.nametag.GetComponent<TextMeshProUGUI>().text = _name;
        }
    }

    public byte GetPlayerPowerup () {
        return localPlayer.playerDataScript.powerup;
    }

    /// <summary>
    /// A Powerup value as a byte; 0 means none.
    /// </summary>
    public void SetPlayerPowerup (byte _powerup) {
        localPlayer.playerDataScript.powerup = _powerup;
    }

    /// <summary>
    /// Spawns the powerup pickups missing from maxPowerups in the world.
    /// </summary>
    public void CheckPowerups () {
        // Only tops up: with maxPowerups 5 and 3 in the list, spawns 2.
        while (powerups.Count < maxPowerups) {
            GameObject powerup = new GameObject("Powerup Pickup");
            powerup.transform.position = GetRandomWorldPosition();
            powerups.Add(powerup);
        }
    }

    /// <summary>
    /// Removes the players, their crosshairs and map markers, and the pickups. UIManager gives the
    /// nametags back to the pool when it shows the main menu.
    /// </summary>
    public void ClearEnvironment () {
        foreach (Player player in players) {
            // Only the local player has a crosshair.
            if (player.crosshair != null)
                Destroy(player.crosshair.gameObject);
            // The local player's marker belongs to UIManager and is kept.
            if (player != localPlayer)
                Destroy(player.mapmarker.gameObject);
            Destroy(player.playerTransform.gameObject);
        }
        players.Clear();
        // Cleared so later code sees no game running.
        localPlayer = null;
        foreach (GameObject powerup in powerups)
            Destroy(powerup);
        powerups.Clear();
        gameState = GameState.MainMenu;
    }
}
