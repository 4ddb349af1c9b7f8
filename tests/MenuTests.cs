/*
 * Exercises the main-menu submenus through host commands: help links, audio switches, control
 * selection, the back key, store purchases and the timed overlay. Each test starts the host in
 * local mode on a device reset by the base constructor, then checks visibility with Shown or
 * ShownAt and the lines that Do collects, where host side effects appear as lines starting with an
 * asterisk.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Game {
    const string Settings = "Main Menu Mobile/Settings Submenu/";
    const string Controls = "Main Menu Mobile/Select Controls Submenu/";

    [Fact]
    public void HelpAndMainMenuLinksOpenTheirUrls() {
        Host.Start(true);
        Do("click Help Button");
        Assert.True(Shown("Help Submenu"));
        Assert.False(Shown("Main Submenu"));
        // Each row holds a button name, the URL it must open and the analytics event it must log;
        // a null entry skips that check. Order matters: the Back row returns to the main submenu,
        // so the rows after it click buttons found there.
        string[,] links = {
            { "Website Button", "http://studio.example", "HelpMenu-CalbevexWebsite-Clicked" },
            { "Facebook Button", "http://facebook.com/ExampleStudioPage", "HelpMenu-CalbevexFacebook-Clicked" },
            { "Twitter Button", "http://twitter.com/ExampleStudioPage", "HelpMenu-CalbevexTwitter-Clicked" },
            { "Youtube Button", "https://www.youtube.com/examplestudiopage", "HelpMenu-CalbevexYoutube-Clicked" },
            { "Back Button", null, "HelpMenu-Back-Clicked" },
            { "More Games Button", "http://games.studio.example", "MainMenu-CalbevexMoreGames-Clicked" },
            { "Badge 1 Button", "http://bit.ly/examplegameios", null },
            { "Badge 2 Button", "http://bit.ly/examplegameplay", null }
        };
        for (int i = 0; i < links.GetLength(0); i++) {
            string screen = Do("click " + links[i, 0]);
            if (links[i, 1] != null) {
                // Do ends each screen with a newline, so matching the newline too ensures the
                // whole URL was printed and not just a prefix of a longer one.
                Assert.Contains("* URL opened: " + links[i, 1] + "\n", screen);
                Assert.Contains("* sound: ButtonClick", screen);
            }
            if (links[i, 2] != null)
                Assert.Contains("* analytics: " + links[i, 2] + "\n", screen);
        }
        Assert.True(Shown("Main Submenu"));
        Assert.False(Shown("Help Submenu"));
    }

    [Fact]
    public void MusicAndSoundSwitchesMuteAndAreRemembered() {
        Host.Start(true);
        Do("click Settings Button", "click Music Button", "click Sound Button");
        Assert.True(ShownAt(Settings + "Music Button/Negative Cross"));
        Assert.True(ShownAt(Settings + "Sound Button/Negative Cross"));
        Assert.True(manager.audioManager.musicSource.mute);
        // With sound muted, the back click must print no sound line.
        Assert.DoesNotContain("* sound:", Do("click Back Button"));

        // Starting the host again without clearing prefs shows both mutes were saved and restored.
        Host.Start(true);
        Assert.True(manager.audioManager.musicSource.mute);
        Do("click Settings Button");
        Assert.True(ShownAt(Settings + "Music Button/Negative Cross"));
        Assert.True(ShownAt(Settings + "Sound Button/Negative Cross"));
        Do("click Music Button", "click Sound Button");
        Assert.False(ShownAt(Settings + "Music Button/Negative Cross"));
        Assert.False(ShownAt(Settings + "Sound Button/Negative Cross"));
        Assert.False(manager.audioManager.musicSource.mute);
        // Once sound is back on, the same back click plays its back sound.
        Assert.Contains("* sound: ButtonBackClick", Do("click Back Button"));
    }

    [Fact]
    public void ControlMethodIsStoredOnlyBySave() {
        Host.Start(true);
        Do("click Settings Button", "click Select Controls Button");
        // The selected phone is drawn at full scale and animated; the other sits at 0.75.
        Assert.Equal(1, Find(Controls + "Tutorial Phone 1").localScale.x);
        Assert.Equal(0.75f, Find(Controls + "Tutorial Phone 2").localScale.x);
        Assert.True(Find(Controls + "Tutorial Phone 1").GetComponent<Animation>().isPlaying);

        Do("click Tutorial Phone 2");
        Assert.Equal(0.75f, Find(Controls + "Tutorial Phone 1").localScale.x);
        Assert.Equal(1, Find(Controls + "Tutorial Phone 2").localScale.x);
        Assert.False(Find(Controls + "Tutorial Phone 1").GetComponent<Animation>().isPlaying);
        Assert.False(ShownAt(Controls + "Tutorial Phone 1/Phone/Hand Left"));
        Assert.True(ShownAt(Controls + "Tutorial Phone 2/Phone/Screen/Hand Right"));

        // Back discards the choice: the stored method stays 0 and no pref key is written.
        Do("click Back Button");
        Assert.True(Shown("Settings Submenu"));
        Assert.Equal(0, manager.dataManager.settingsControlMethod);
        Assert.False(PlayerPrefs.HasKey("settingsControlMethod"));

        Do("click Select Controls Button", "click Tutorial Phone 2", "click Save Button");
        Assert.True(Shown("Settings Submenu"));
        Assert.Equal(2, manager.dataManager.settingsControlMethod);
        Assert.Equal(2, PlayerPrefs.GetInt("settingsControlMethod"));

        // Reopening shows the saved method 2 as the selected phone.
        Do("click Select Controls Button");
        Assert.Equal(1, Find(Controls + "Tutorial Phone 2").localScale.x);
    }

    [Fact]
    public void BackKeyAsksToQuitOnTheMainMenu() {
        Host.Start(true);
        // On the main menu the first back opens the quit dialog, a second back closes it, No
        // closes it, and Yes quits the host.
        Assert.Contains("QuitMenu-Open", Do("back"));
        Assert.True(Shown("Exit Game Submenu"));
        Do("back");
        Assert.False(Shown("Exit Game Submenu"));
        Do("back", "click No Button");
        Assert.False(Shown("Exit Game Submenu"));
        Do("back");
        Assert.Contains("* quit", Do("click Yes Button"));
        Assert.True(Host.quit);
    }

    [Fact]
    public void BackKeyClosesTheTopMostSubmenu() {
        Host.Start(true);
        // Each back closes only the submenu on top, so from Select Server or Select Controls it
        // lands on Settings, and one more back on Main.
        Do("click Fish Button", "back");
        Assert.True(Shown("Main Submenu"));
        Do("click Help Button", "back");
        Assert.True(Shown("Main Submenu"));
        Do("click Settings Button", "click Select Server Button", "back");
        Assert.True(Shown("Settings Submenu"));
        Do("click Select Controls Button", "back");
        Assert.True(Shown("Settings Submenu"));
        Do("back");
        Assert.True(Shown("Main Submenu"));
        Assert.False(Shown("Settings Submenu"));
        Assert.False(Shown("Exit Game Submenu"));
    }

    [Fact]
    public void GooglePlayOpensAchievements() {
        Host.Start(true);
        Assert.Contains("* achievements: shown", Do("click Google Play Button"));
    }

    [Fact]
    public void RemoveAdsUnpaidClosesTheStoreOverlay() {
        Host.Start(true);
        // Click invokes the button without letting time pass, so the overlay can be read at 0.5
        // seconds while the store is still connecting; wait 1 then lets the store answer.
        Click("Remove Ads Button");
        Host.Run(0.5f);
        Assert.Equal("Connecting to store...", Label("Main Menu Mobile/Overlay/Label"));
        Assert.True(LeanTween.isTweening(Find("Main Menu Mobile/Overlay/Label/Loading Icon").gameObject));
        Assert.Contains("* store: remove_ads not paid", Do("wait 1"));
        Assert.False(Shown("Overlay"));
        Assert.True(Shown("Remove Ads Button"));
    }

    [Fact]
    public void RemoveAdsBoughtHidesTheButtonForGood() {
        // The purchase is marked before start so the store reports it bought; the button stays
        // hidden after a restart, so the state persists.
        StoreService.MarkBought("remove_ads");
        Host.Start(true);
        Do("click Remove Ads Button", "wait 1");
        Assert.False(Shown("Overlay"));
        Assert.False(Shown("Remove Ads Button"));
        Host.Start(true);
        Assert.False(Shown("Remove Ads Button"));
    }

    [Fact]
    public void TimedOverlayHidesItself() {
        Host.Start(true);
        // A two-second overlay without its loading icon is still shown at 1.9 seconds and gone by
        // 2.1.
        manager.uiManager.ShowOverlay("Hello", false, 2);
        Host.Run(1.9f);
        Assert.True(Shown("Overlay"));
        Assert.False(Shown("Loading Icon"));
        Host.Run(0.2f);
        Assert.False(Shown("Overlay"));
    }
}
