/*
 * Checks the screen right after start: online mode shows the main menu with its connecting label
 * and icon, hides Play and the other submenus, and plays the MainMenu music, while local mode
 * offers Play at once.
 */
using UnityEngine;
using Xunit;

public class StartTests : Game {
    [Fact]
    public void MainMenuShowsWhileConnecting() {
        Host.Start(false);
        Assert.StartsWith("Connecting to server.", Label("Main Menu Mobile/Main Submenu/Group Name and Server/Connecting Label"));
        Assert.False(Shown("Main Play Button"));
        Assert.Equal("v 1.0", Label("Main Menu Mobile/Main Submenu/Main Game Version Label"));
        foreach (string shown in new[] { "Title", "Player Name Input", "Connecting Icon", "Remove Ads Button", "Fish Button", "Settings Button", "Help Button" })
            Assert.True(Shown(shown), shown);
        foreach (string hidden in new[] { "Main Menu WebGL", "Settings Submenu", "Select Server Submenu", "Select Controls Submenu", "Exit Game Submenu", "Overlay", "Ingame" })
            Assert.False(Shown(hidden), hidden);
        Assert.Equal("MainMenu", manager.audioManager.musicSource.clip.name);
        Assert.True(manager.audioManager.musicSource.isPlaying);

        // The label is read, then 0.25 seconds later it must differ, showing the connecting dots
        // animate.
        string dots = Label("Main Menu Mobile/Main Submenu/Group Name and Server/Connecting Label");
        Host.Run(0.25f);
        Assert.NotEqual(dots, Label("Main Menu Mobile/Main Submenu/Group Name and Server/Connecting Label"));
    }

    [Fact]
    public void LocalModeShowsPlayAtOnce() {
        Host.Start(true);
        Assert.True(Shown("Main Play Button"));
    }
}
