/*
 * Plays single games in local mode and checks the handover from menu to game, the HUD, powerups,
 * the ingame menu, death, sharing, replay and exit. Local reads the local player and is null until
 * a game spawns it; Rect casts a found transform so sizes and anchored positions can be compared.
 * Tests save control method 1 through StartGame, or 2 where touch controls are needed, to skip the
 * chooser.
 */
using System.Linq;
using InControl;
using SVGImporter;
using TMPro;
using UnityEngine;
using Xunit;

public class PlayTests : Game {
    const string Hud = "Ingame/Hud/";

    static Player Local { get { return manager.gameManager.localPlayer; } }

    static RectTransform Rect(string _path) {
        return (RectTransform)Find(_path);
    }

    [Fact]
    public void FirstPlayChoosesControlsThenFadesIntoTheGame() {
        Host.Start(true);
        // With no control method saved, Play first opens the controls chooser without its Back
        // button and with phone 1 preselected.
        Do("click Main Play Button");
        Assert.True(Shown("Select Controls Submenu"));
        Assert.False(ShownAt("Main Menu Mobile/Select Controls Submenu/Back Button"));
        Assert.Equal(1, Find("Main Menu Mobile/Select Controls Submenu/Tutorial Phone 1").localScale.x);

        Click("Save Button");
        // Timed steps of the fade: at 0.4 seconds the transition is opaque and no local player
        // exists yet, by 0.6 the HUD has replaced the menu, and by 1.1 the transition is hidden.
        Host.Run(0.4f);
        Assert.True(Find("Transition").GetComponent<SVGImage>().color.a > 200);
        Assert.Null(Local);
        Host.Run(0.2f);
        Assert.True(Shown("Hud"));
        Assert.False(Shown("Main Menu Mobile"));
        Host.Run(0.5f);
        Assert.False(Shown("Transition"));
        Assert.Equal(1, PlayerPrefs.GetInt("settingsControlMethod"));
        Assert.Equal("0", Label(Hud + "Score/Score Label"));
        Assert.Equal("Ingame", manager.audioManager.musicSource.clip.name);
        Assert.Equal(GameState.Playing, manager.gameManager.gameState);
        Assert.Equal(Find("Ingame/Player Names"), Local.nametag.parent);
        Assert.Equal(Find("Ingame/Player Crosshairs"), Local.crosshair.parent);
        Assert.Equal(Find(Hud + "Map/Group/PlayerMapDot"), Local.mapmarker);
        // Method 1 leaves touch controls off; the next test shows method 2 turns them on and skips
        // the chooser.
        Assert.False(TouchManager.ControlsEnabled);
    }

    [Fact]
    public void LaterPlayGoesStraightInWithTouchControlsForMethod2() {
        PlayerPrefs.SetInt("settingsControlMethod", 2);
        Host.Start(true);
        Do("click Main Play Button");
        Assert.False(Shown("Select Controls Submenu"));
        Assert.True(Shown("Hud"));
        Assert.True(TouchManager.ControlsEnabled);
    }

    [Fact]
    public void HudFollowsScoreLevelBoostAndPlayer() {
        StartGame(true);
        // Eating 5 and losing 2 leaves 3; losing 9 more would give -6, but the label shows 0, so
        // the score stops at zero.
        Do("eat 5", "lose 2");
        Assert.Equal("3", Label(Hud + "Score/Score Label"));
        Do("lose 9");
        Assert.Equal("0", Label(Hud + "Score/Score Label"));

        Do("levelup");
        Assert.True(Shown("Message"));
        Assert.Equal("Level up!", Label(Hud + "Message/Message Label"));
        Assert.Equal("Score x 2", Label(Hud + "Message/Sub Message Label"));
        // The level-up message is still up at 2.3 seconds and gone by 2.5.
        Host.Run(2.3f);
        Assert.True(Shown("Message"));
        Host.Run(0.2f);
        Assert.False(Shown("Message"));

        // Recharge is set to zero so boost stays at 50 during the run; the bar is then expected to
        // be 100 wide.
        Local.playerScript.boost = 50;
        Local.playerScript.boostRechargePerSecond = 0;
        Host.Run(0.1f);
        Assert.Equal(100, Rect(Hud + "Boost/Bar").sizeDelta.x, 1);

        Vector3 position = Local.playerTransform.position;
        Vector2 nametag = Local.nametag.anchoredPosition, crosshair = Local.crosshair.anchoredPosition;
        Host.Run(1);
        Assert.NotEqual(position, Local.playerTransform.position);
        Assert.NotEqual(nametag, Local.nametag.anchoredPosition);
        Assert.NotEqual(crosshair, Local.crosshair.anchoredPosition);
        // The nametag sits at the screen position of a point half a unit below the fish.
        Vector3 below = Local.playerTransform.position - new Vector3(0, 0.5f);
        Assert.Equal((Vector2)manager.uiManager.GetScreenPosition(below), Local.nametag.anchoredPosition);
        Vector2 bottomLeft = manager.gameManager.GetWorldBorderBottomLeft(), topRight = manager.gameManager.GetWorldBorderTopRight();
        // Worked case: a fish midway between the world borders gives a marker x of 0.5 times 150,
        // which is 75.
        Assert.Equal((Local.playerTransform.position.x - bottomLeft.x) / (topRight.x - bottomLeft.x) * 150, Local.mapmarker.anchoredPosition.x, 3);
    }

    [Fact]
    public void PowerupRouletteGivesOnePowerupThatWearsOff() {
        PlayerPrefs.SetInt("settingsControlMethod", 2);
        Host.Start(true);
        Do("click Main Play Button");
        TouchButtonControl touch = manager.transform.Find("Touch Button Powerup").GetComponent<TouchButtonControl>();
        RectTransform panel = Rect(Hud + "Powerup");
        // The powerup panel waits off-screen at a negative x until a pickup slides it to 20.
        Assert.True(panel.anchoredPosition.x < 0);

        Assert.Contains("sound: PowerupRoulette", Do("pickup"));
        Assert.Equal(20, panel.anchoredPosition.x, 3);
        // A second pickup while the roulette spins plays no new roulette sound and still leaves no
        // powerup held.
        Assert.DoesNotContain("sound: PowerupRoulette", Do("pickup"));
        Assert.Equal(0, manager.gameManager.GetPlayerPowerup());
        Host.Run(3);
        byte held = manager.gameManager.GetPlayerPowerup();
        Assert.NotEqual(0, held);
        // Exactly one panel child is active, named after the held Powerup value, and the touch
        // button's sprite is that name prefixed with Powerup and a space.
        GameObject icon = panel.Cast<Transform>().Single(t => t.gameObject.activeSelf).gameObject;
        Assert.Equal(((Powerup)held).ToString(), icon.name);
        Assert.Equal("Powerup " + icon.name, touch.button.shownSprite.name);

        Do("pickup");
        Assert.Equal(0, manager.gameManager.GetPlayerPowerup());
        Host.Run(4);
        held = manager.gameManager.GetPlayerPowerup();
        Assert.NotEqual(0, held);
        icon = panel.Find(((Powerup)held).ToString()).gameObject;

        Do("use");
        // Using the powerup tweens its icon and clears the touch sprite; after 4.7 seconds it has
        // worn off, the panel is back off-screen and the icon scale is 1 again.
        Assert.True(LeanTween.isTweening(icon));
        Assert.Null(touch.button.shownSprite);
        Host.Run(4.7f);
        Assert.Equal(0, manager.gameManager.GetPlayerPowerup());
        Assert.True(panel.anchoredPosition.x < 0);
        Assert.Equal(1, icon.transform.localScale.x);
    }

    [Fact]
    public void IngameMenuOpensClosesAndAppliesTheName() {
        PlayerPrefs.SetInt("settingsControlMethod", 2);
        Host.Start(true);
        Do("click Main Play Button", "click Menu Button");
        Assert.True(Shown("Ingame Menu Mobile"));
        // While the ingame menu is open touch controls are off; the Menu button and the back key
        // each toggle it.
        Assert.False(TouchManager.ControlsEnabled);
        Do("click Menu Button");
        Assert.False(Shown("Ingame Menu Mobile"));
        Assert.True(TouchManager.ControlsEnabled);
        Do("back");
        Assert.True(Shown("Ingame Menu Mobile"));
        Do("back");
        Assert.False(Shown("Ingame Menu Mobile"));
        Do("click Menu Button", "type Player Name Input Bob", "type Player Name Input Bob", "click Close Button");
        Assert.False(Shown("Ingame Menu Mobile"));
        Assert.Equal("Bob", Local.nametag.GetComponent<TextMeshProUGUI>().text);
    }

    [Theory]
    [InlineData("die", "You were eaten!")]
    [InlineData("die Laser", "You were fried!")]
    [InlineData("die Invincible", "You were shocked!")]
    public void DeathShowsGameOverWithItsCause(string _command, string _title) {
        StartGame(true);
        // Eating 4 on a fresh device sets a new highscore, shown on the game-over screen and the
        // share watermark and saved to playerHighscore, along with the CameraShutter sound and the
        // game-over ad.
        Do("eat 4");
        string screen = Do(_command);
        Assert.Equal(_title, Label("Ingame/Game Over Menu Mobile/Content/UI Menu Title/Title"));
        Assert.True(Shown("Game Over Menu Mobile"));
        Assert.False(Shown("Hud"));
        Assert.Equal("4", Label("Share Watermark/Score Label"));
        Assert.Equal("New highscore!", Label("Share Watermark/Best Label"));
        Assert.Equal("4", Label("Ingame/Game Over Menu Mobile/Content/Score/Score Label"));
        Assert.Equal("New highscore!", Label("Ingame/Game Over Menu Mobile/Content/Score/Best Label"));
        Assert.Equal(4, PlayerPrefs.GetInt("playerHighscore"));
        Assert.Contains("* sound: CameraShutter", screen);
        Assert.Contains("* ad: GameOver shown", screen);

        // A second death with score 1 is below the stored 4, so the best label shows the old
        // highscore instead.
        Do("click Play Again Button", "eat 1", _command);
        Assert.Equal("Highscore: 4", Label("Ingame/Game Over Menu Mobile/Content/Score/Best Label"));
    }

    [Fact]
    public void NoGameOverAdOnceRemoveAdsIsBought() {
        StoreService.MarkBought("remove_ads");
        PlayerPrefs.SetInt("settingsControlMethod", 1);
        Host.Start(true);
        Do("click Remove Ads Button", "wait 1", "click Main Play Button");
        // With remove_ads bought and the store checked, dying shows no ad.
        Assert.DoesNotContain("* ad:", Do("die"));
    }

    [Fact]
    public void ShareSendsTheScoreWithTheScreenshot() {
        StartGame(true);
        Do("eat 3", "die");
        Assert.Contains("* share sheet: \"🐠 I played www.fishgame.example and scored 3! Can you do better? 😂 🐟 #Piranhio\" with blank 1280x720 screenshot", Do("click Share Button"));
    }

    [Fact]
    public void PlayAgainRespawnsWithScoreZero() {
        StartGame(true);
        Do("eat 3", "die", "click Play Again Button");
        Assert.True(Shown("Hud"));
        Assert.False(Shown("Game Over Menu Mobile"));
        Assert.Equal("0", Label(Hud + "Score/Score Label"));
        Assert.Equal(0, Local.playerDataScript.score);
        // Play Again resets score to 0 and state to 1 and returns to Playing.
        Assert.Equal(1, Local.playerDataScript.state);
        Assert.Equal(GameState.Playing, manager.gameManager.gameState);
    }

    [Fact]
    public void ExitReturnsToTheMainMenuFromMenuAndGameOver() {
        StartGame(true);
        Do("click Menu Button", "click Exit Game Button");
        Assert.True(Shown("Main Submenu"));
        Assert.False(Shown("Ingame"));
        Assert.Empty(manager.gameManager.players);
        Assert.Equal(0, Find("Ingame/Player Names").childCount);
        // Exit empties the player list and nametag container and restarts the title tween; exiting
        // from game over also empties the players.
        Assert.True(LeanTween.isTweening(Find("Main Menu Mobile/Main Submenu/Title").gameObject));

        Do("click Main Play Button", "die", "click Exit Game Button");
        Assert.True(Shown("Main Submenu"));
        Assert.Empty(manager.gameManager.players);
    }
}
