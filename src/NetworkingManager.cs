/*
 * Outside local mode, Start connects with the saved server choice. Each OnServerChanged from
 * UIManager reconnects with the newly chosen server. Every connection first disconnects, then
 * connects to the region mapped from the name or, for names not in the table, to the best cloud
 * server. When a game starts outside local mode it joins a random room. The server callbacks are
 * relayed as the four static events, so listeners such as GameManager react without touching
 * PhotonNetwork.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Connects to the game's server in the chosen region, joins a room when a multiplayer game starts,
/// and passes the server's answers on as events.
/// </summary>
public class NetworkingManager : MonoBehaviour {
    public delegate void MultiplayerServerConnected();
    public static event MultiplayerServerConnected OnMultiplayerServerConnected;

    public delegate void MultiplayerServerConnectionFailed();
    public static event MultiplayerServerConnectionFailed OnMultiplayerServerConnectionFailed;

    public delegate void MultiplayerRoomJoined();
    public static event MultiplayerRoomJoined OnMultiplayerRoomJoined;

    public delegate void MultiplayerRoomLeft();
    public static event MultiplayerRoomLeft OnMultiplayerRoomLeft;

    //Region names as UIManager passes them; any other name connects to the best region
    private static readonly Dictionary<string, CloudRegionCode> regions = new Dictionary<string, CloudRegionCode> {
        { "Europe", CloudRegionCode.eu },
        { "Singapore", CloudRegionCode.asia },
        { "Australia", CloudRegionCode.au },
        { "Canada", CloudRegionCode.cae },
        { "Japan", CloudRegionCode.jp },
        { "Brazil", CloudRegionCode.sa },
        { "USA, east", CloudRegionCode.us },
        { "USA, west", CloudRegionCode.usw }
    };
    /// <summary>
    /// Holds the last name passed to ConnectToServer, even one missing from the table, such as
    /// DataManager's default "Automatic", which connects to the best server.
    /// </summary>
    private string serverRegion = string.Empty;

    void OnEnable () {
        UIManager.OnServerChanged += ConnectToServer;
        UIManager.OnGameStarted += OnGameStarted;
    }

    void OnDisable () {
        UIManager.OnServerChanged -= ConnectToServer;
        UIManager.OnGameStarted -= OnGameStarted;
    }

    void Start () {
        if (!Manager.instance.gameManager.IsLocalMode())
            ConnectToServer(Manager.instance.dataManager.settingsServer);
    }

    public string GetServerRegion () {
        return serverRegion;
    }

    void ConnectToServer (string _serverRegion) {
        serverRegion = _serverRegion;
        PhotonNetwork.Disconnect();
        string gameVersion = Manager.instance.gameManager.GetGameVersion();
        // For example, "Japan" connects to the jp region, while "Automatic" or any unlisted name
        // falls through to ConnectToBestCloudServer.
        if (regions.ContainsKey(_serverRegion))
            PhotonNetwork.ConnectToRegion(regions[_serverRegion], gameVersion);
        else
            PhotonNetwork.ConnectToBestCloudServer(gameVersion);
    }

    void OnGameStarted () {
        if (!Manager.instance.gameManager.IsLocalMode())
            PhotonNetwork.JoinRandomRoom();
    }

    void OnConnectedToMaster () {
        // Each callback raises its event only when something has subscribed, since invoking an
        // event with no listeners would throw.
        if (OnMultiplayerServerConnected != null)
            OnMultiplayerServerConnected();
    }

    void OnFailedToConnectToPhoton () {
        if (OnMultiplayerServerConnectionFailed != null)
            OnMultiplayerServerConnectionFailed();
    }

    void OnJoinedRoom () {
        if (OnMultiplayerRoomJoined != null)
            OnMultiplayerRoomJoined();
    }

    void OnLeftRoom () {
        if (OnMultiplayerRoomLeft != null)
            OnMultiplayerRoomLeft();
    }
}
