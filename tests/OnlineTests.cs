/*
 * Checks online play through PhotonNetwork with the host started in online mode: connecting to the
 * saved region, recovery after a failed connection, server choice, room players, the leaderboard,
 * nickname changes and leaving a room. Each test waits 1.1 seconds of host time for the connection
 * before Play appears, directly or through StartGame, and extra players come from the host's join
 * command or PhotonNetwork.AddRemotePlayer.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class OnlineTests : Game {
    const string Leaderboard = "Ingame/Hud/Leaderboard/";

    [Fact]
    public void ConnectsToTheSavedRegionThenOffersPlay() {
        // The saved server name is read at start: Japan must connect to the jp region and show as
        // the server label.
        PlayerPrefs.SetString("settingsServer", "Japan");
        Host.Start(false);
        Assert.False(Shown("Main Play Button"));
        Host.Run(1.1f);
        Assert.Equal(CloudRegionCode.jp, PhotonNetwork.CloudRegion);
        Assert.True(Shown("Main Play Button"));
        Assert.False(Shown("Connecting Label"));
        Assert.False(Shown("Connecting Icon"));
        Assert.Equal("Japan", Label("Main Menu Mobile/Settings Submenu/Select Server Button/Server Label"));
    }

    [Fact]
    public void FailedConnectionOffersReconnect() {
        // With the network unreachable the attempt fails after the wait and offers Reconnect; the
        // error overlay is gone four seconds later, and after network on a reconnect shows the
        // connecting label and then Play.
        Application.internetReachability = NetworkReachability.NotReachable;
        Host.Start(false);
        Host.Run(1.1f);
        Assert.Equal("Can't connect to server. Check your internet connection and try again.", Label("Main Menu Mobile/Overlay/Label"));
        Assert.True(Shown("Main Reconnect Button"));
        Assert.False(Shown("Main Play Button"));
        Host.Run(4);
        Assert.False(Shown("Overlay"));

        Do("network on", "click Main Reconnect Button");
        Assert.False(Shown("Main Reconnect Button"));
        Assert.True(Shown("Connecting Label"));
        Host.Run(1.1f);
        Assert.True(Shown("Main Play Button"));
    }

    [Fact]
    public void ChosenServerIsSavedShownAndConnected() {
        Host.Start(false);
        Host.Run(1.1f);
        Do("click Settings Button", "click Select Server Button", "click Back Button");
        Assert.True(Shown("Settings Submenu"));
        // Choosing Sao Paulo saves and shows Brazil, drops the current connection and reconnects
        // to the sa region, and the Play analytics event carries the server name.
        Do("click Select Server Button", "click Sao Paulo Button");
        Assert.True(Shown("Settings Submenu"));
        Assert.Equal("Brazil", Label("Main Menu Mobile/Settings Submenu/Select Server Button/Server Label"));
        Assert.Equal("Brazil", manager.dataManager.settingsServer);
        Assert.Equal("Brazil", PlayerPrefs.GetString("settingsServer"));
        Assert.False(PhotonNetwork.connected);
        Assert.False(Shown("Main Play Button"));
        Host.Run(1.1f);
        Assert.Equal(CloudRegionCode.sa, PhotonNetwork.CloudRegion);
        Assert.Contains("* analytics: MainMenu-Play-Clicked Server=Brazil", Do("click Back Button", "click Main Play Button"));

        Host.Start(false);
        Assert.Equal("Brazil", Label("Main Menu Mobile/Settings Submenu/Select Server Button/Server Label"));
    }

    [Fact]
    public void RoomFillsTheLeaderboardWithEveryPlayer() {
        Host.Start(false);
        Host.Run(1.1f);
        Do("type Player Name Input Ann", "click Main Play Button", "click Save Button");
        Assert.True(PhotonNetwork.inRoom);
        Assert.True(PhotonNetwork.isMasterClient);
        // Zed joins as a second player and the local player eats 3; after five seconds the
        // leaderboard lists Ann 3 above Zed 0, and five powerup pickups exist.
        Do("join Zed", "eat 3");
        Assert.Equal(2, manager.gameManager.players.Count);
        Assert.Equal("Zed", manager.gameManager.players[1].nametag.GetComponent<TextMeshProUGUI>().text);
        Host.Run(5);
        Assert.Equal("Ann\nZed", Label(Leaderboard + "Name Label"));
        Assert.Equal("3\n0", Label(Leaderboard + "Score Label"));
        Assert.Equal(5, Engine.AllTransforms().Count(t => t.name == "Powerup Pickup"));
    }

    [Fact]
    public void LeaderboardRanksTheTopFiveThatCanBeRanked() {
        StartGame(false);
        string[] names = { "A", "B", "C", "D", "E", "F", "G" };
        // Worked ranking: state 0 for F and state 2 for C drop those two, even though F has the
        // top score 60; the remaining remote players sorted by score give B 50, E 40, D 20, A 10,
        // G 5, and only five rows are shown.
        int[] scores = { 10, 50, 30, 20, 40, 60, 5 };
        int[] states = { 1, 1, 2, 1, 1, 0, 3 };
        foreach (string name in names)
            PhotonNetwork.AddRemotePlayer(name);
        // The short run lets the added players appear, so players[1] to players[7] exist; index 0
        // is not one of them.
        Host.Run(0.3f);
        for (int i = 0; i < names.Length; i++) {
            PlayerDataScript player = manager.gameManager.players[i + 1].playerDataScript;
            player.score = scores[i];
            player.state = states[i];
        }
        manager.uiManager.UpdateIngameStats();
        Assert.Equal("1.\n2.\n3.\n4.\n5.", Label(Leaderboard + "Rank Label"));
        Assert.Equal("B\nE\nD\nA\nG", Label(Leaderboard + "Name Label"));
        Assert.Equal("50\n40\n20\n10\n5", Label(Leaderboard + "Score Label"));
    }

    [Fact]
    public void NameChangeIsAppliedOnceAtEachPoint() {
        int changes = 0;
        // The counter subscribes to a static event, so the finally block must unsubscribe it or
        // later tests would keep counting.
        UIManager.PlayerNickNameChanged count = delegate { changes++; };
        UIManager.OnPlayerNickNameChanged += count;
        try {
            Host.Start(false);
            Host.Run(1.1f);
            Do("type Player Name Input Ann");
            // Typing in the main menu copies the name into the ingame and game-over name inputs
            // too.
            foreach (string input in new[] { "Main Menu Mobile/Main Submenu/Group Name and Server", "Ingame/Ingame Menu Mobile/Content", "Ingame/Game Over Menu Mobile/Content" })
                Assert.Equal("Ann", Find(input + "/Name Input/Player Name Input").GetComponent<TMP_InputField>().text);
            Do("click Main Play Button", "click Save Button");
            Assert.Equal(1, changes);
            Assert.Equal("Ann", PhotonNetwork.playerName);
            Assert.Equal("Ann", manager.gameManager.localPlayer.nametag.GetComponent<TextMeshProUGUI>().text);
            Host.Run(1);
            Assert.Equal("Ann", Label(Leaderboard + "Name Label"));

            // Retyping the same name fires no change; a new name fires once from the ingame menu
            // and once from Play Again after death, and the leaderboard picks it up.
            Do("click Menu Button", "type Player Name Input Ann", "click Close Button");
            Assert.Equal(1, changes);
            Do("click Menu Button", "type Player Name Input Bea", "click Close Button");
            Assert.Equal(2, changes);
            Assert.Equal("Bea", manager.gameManager.localPlayer.nametag.GetComponent<TextMeshProUGUI>().text);
            Do("die", "type Player Name Input Cy", "click Play Again Button");
            Assert.Equal(3, changes);
            Assert.Equal("Cy", PhotonNetwork.playerName);
            Host.Run(5);
            Assert.Equal("Cy", Label(Leaderboard + "Name Label"));
        }
        finally {
            UIManager.OnPlayerNickNameChanged -= count;
        }
    }

    [Fact]
    public void ExitHandsTheRoomToAnotherPlayerAndLeaves() {
        StartGame(false);
        Do("join Zed");
        Assert.True(PhotonNetwork.isMasterClient);
        Do("click Menu Button", "click Exit Game Button");
        Assert.False(PhotonNetwork.inRoom);
        Assert.Empty(manager.gameManager.players);
        Assert.True(Shown("Main Submenu"));
        // After leaving, the leaderboard is no longer refreshed, so a planted text survives six
        // seconds.
        Find(Leaderboard + "Name Label").GetComponent<TextMeshProUGUI>().text = "stale";
        Host.Run(6);
        Assert.Equal("stale", Label(Leaderboard + "Name Label"));

        // Playing again joins a room as a non-master alongside one other player.
        Do("click Main Play Button");
        Assert.True(PhotonNetwork.inRoom);
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.Equal(2, manager.gameManager.players.Count);
    }
}
