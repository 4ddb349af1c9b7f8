// Stand-in for the Photon networking plug-in and the game's server: not the service, but a plain
// in-process one with one room. Connecting fails while the device has no network. Its answers
// reach the scripts on a later frame as messages (OnConnectedToMaster, OnFailedToConnectToPhoton,
// OnJoinedRoom, OnLeftRoom, OnPhotonPlayerConnected), sent by a hidden handler object after the
// time a server takes to answer.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum CloudRegionCode { eu, us, asia, jp, au, usw, sa, cae, none }

public class PhotonPlayer {
    public int ID = -1;
    public string NickName = string.Empty;
}

public class PhotonHandler : MonoBehaviour {
    void Update() {
        while (PhotonNetwork.answers.Count > 0 && PhotonNetwork.answers.Peek().Key <= Time.time)
            PhotonNetwork.answers.Dequeue().Value();
    }

    void OnDisable() {
        PhotonNetwork.Disconnect();
        PhotonNetwork.answers.Clear();
        PhotonNetwork.handler = null;
    }
}

public static class PhotonNetwork {
    internal static Queue<KeyValuePair<float, Action>> answers = new Queue<KeyValuePair<float, Action>>();
    internal static PhotonHandler handler;
    private static List<PhotonPlayer> room = new List<PhotonPlayer>();
    private static PhotonPlayer masterClient;
    private static int lastPlayerId;

    public static float connectTime = 2.0f;
    public static float answerTime = 0.2f;
    public static PhotonPlayer player = new PhotonPlayer();
    public static bool connected;
    public static bool inRoom;
    public static CloudRegionCode CloudRegion = CloudRegionCode.none;

    public static string playerName { get { return player.NickName; } set { player.NickName = value; } }
    public static bool isMasterClient { get { return inRoom && masterClient == player; } }
    /// <summary>The players in the room, the local one among them.</summary>
    public static PhotonPlayer[] playerList { get { return room.ToArray(); } }
    /// <summary>The other players in the room.</summary>
    public static PhotonPlayer[] otherPlayers { get { return room.FindAll(p => p != player).ToArray(); } }

    private static void Answer(Action _answer, float _after = -1) {
        if (handler == null)
            handler = new GameObject("PhotonMono").AddComponent<PhotonHandler>();
        answers.Enqueue(new KeyValuePair<float, Action>(Time.time + (_after < 0 ? answerTime : _after), _answer));
    }

    public static bool ConnectToRegion(CloudRegionCode _region, string _gameVersion) {
        Answer(delegate {
            connected = Application.internetReachability != NetworkReachability.NotReachable;
            CloudRegion = connected ? _region : CloudRegionCode.none;
            Engine.Broadcast(connected ? "OnConnectedToMaster" : "OnFailedToConnectToPhoton");
        }, connectTime);
        return true;
    }

    /// <summary>There are no pings here, so the best region is the first one.</summary>
    public static bool ConnectToBestCloudServer(string _gameVersion) {
        return ConnectToRegion(CloudRegionCode.eu, _gameVersion);
    }

    /// <summary>Drops the connection; answers still on their way are lost.</summary>
    public static void Disconnect() {
        answers.Clear();
        if (inRoom)
            Leave();
        connected = false;
        CloudRegion = CloudRegionCode.none;
        room.Clear();
        masterClient = null;
    }

    /// <summary>Joins the one room, creating it when empty; the first player in is master client.</summary>
    public static bool JoinRandomRoom() {
        if (!connected || inRoom)
            return false;
        Answer(delegate {
            player.ID = ++lastPlayerId;
            room.Add(player);
            if (masterClient == null)
                masterClient = player;
            inRoom = true;
            Engine.Broadcast("OnJoinedRoom");
        });
        return true;
    }

    public static bool LeaveRoom() {
        if (!inRoom)
            return false;
        Leave();
        Answer(delegate { Engine.Broadcast("OnLeftRoom"); });
        return true;
    }

    private static void Leave() {
        inRoom = false;
        room.Remove(player);
        if (masterClient == player)
            masterClient = room.Count > 0 ? room[0] : null;
    }

    public static bool SetMasterClient(PhotonPlayer _player) {
        if (!isMasterClient || !room.Contains(_player))
            return false;
        masterClient = _player;
        return true;
    }

    /// <summary>The host: another player enters the room.</summary>
    public static PhotonPlayer AddRemotePlayer(string _nickName) {
        PhotonPlayer other = new PhotonPlayer { ID = ++lastPlayerId, NickName = _nickName };
        room.Add(other);
        Answer(delegate { Engine.Broadcast("OnPhotonPlayerConnected", other); });
        return other;
    }
}
