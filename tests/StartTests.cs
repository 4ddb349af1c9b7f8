using UnityEngine;
using Xunit;

public class StartTests : Game {
    [Fact]
    public void MainMenuShowsWhileConnectingThenPlay() {
        GameScene.Load(false);
        Host.Run(0.6f);
        Assert.StartsWith("Connecting to server.", Label("Connecting Label"));
        Assert.False(Shown("Main Play Button"));
        Assert.Equal("v 1.0", Label("Main Game Version Label"));
        foreach (string shown in new[] { "Title", "Player Name Input", "Remove Ads Button", "Fish Button", "Settings Button", "Help Button" })
            Assert.True(Shown(shown), shown);
        foreach (string hidden in new[] { "Main Menu WebGL", "Settings Submenu", "Select Server Submenu", "Select Controls Submenu", "Exit Game Submenu", "Overlay", "Hud" })
            Assert.False(Shown(hidden), hidden);
        Assert.Equal("MainMenu", Manager.instance.audioManager.musicSource.clip.name);
        string dots = Label("Connecting Label");
        Host.Run(0.25f);
        Assert.NotEqual(dots, Label("Connecting Label"));

        Host.Run(2);
        Assert.True(Shown("Main Play Button"));
        Assert.False(Shown("Connecting Label"));
    }

    [Fact]
    public void LocalModeShowsPlayAtOnce() {
        Host.Start(true);
        Assert.True(Shown("Main Play Button"));
    }
}
