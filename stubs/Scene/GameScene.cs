// Stand-in for the game's scene: not an engine scene. It creates in code the objects the scripts
// look up, with their names, nesting, components, start states, sizes, blank placeholder art and
// the button links that live in the real scene, as the engine does when it loads the scene. It
// writes no behaviour: that belongs to the scripts.
using System;
using InControl;
using SVGImporter;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class GameScene {
    /// <summary>Loads the scene; _localMode is the game's local-mode setting.</summary>
    public static void Load(bool _localMode) {
        Engine.Load(delegate { Build(_localMode); });
    }

    private static void Build(bool _localMode) {
        new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>().orthographicSize = 50;
        GameObject.Find("Main Camera").transform.localPosition = new Vector3(0, 0, -10);
        new GameObject("Sea", typeof(MeshRenderer));

        GameObject manager = new GameObject("Manager", typeof(Manager), typeof(UIManager), typeof(StorageManager), typeof(DataManager),
            typeof(AudioManager), typeof(InputsManager), typeof(NetworkingManager), typeof(InventoryManager), typeof(PoolManager),
            typeof(InAppPurchaseManager), typeof(AchievementManager), typeof(AnalyticsManager), typeof(AdManager), typeof(UniShare), typeof(GameManager));
        Make(manager.transform, "Touch Button Powerup", typeof(TouchButtonControl));
        manager.GetComponent<GameManager>().localMode = _localMode;
        UIManager ui = manager.GetComponent<UIManager>();
        ui.spriteVirtualButtonPowerupAquarium = new Sprite("Powerup Aquarium");
        ui.spriteVirtualButtonPowerupInvincibility = new Sprite("Powerup Invincible");
        ui.spriteVirtualButtonPowerupLaser = new Sprite("Powerup Laser");
        ui.spriteVirtualButtonPowerupBoost = new Sprite("Powerup Boost");
        ui.spriteVirtualButtonPowerupWave = new Sprite("Powerup Wave");
        ui.seaMaterialWebGL = new Material("Sea WebGL");
        ui.seaMaterialMobile = new Material("Sea Mobile");
        AudioManager audio = manager.GetComponent<AudioManager>();
        audio.musicClips = Array.ConvertAll(Enum.GetNames(typeof(Music)), n => new AudioClip(n, 120));
        audio.soundFxClips = Array.ConvertAll(Enum.GetNames(typeof(SoundFX)), n => new AudioClip(n, 0.5f));

        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
        Transform root = canvas.transform;
        Make(root, "Main Menu WebGL");

        Transform main = Make(root, "Main Menu Mobile/Main Submenu").transform;
        Make(main, "Title");
        Button(main, "Group Name and Server/Main Play Button", ui.OnButtonPlayClicked);
        Button(main, "Group Name and Server/Main Reconnect Button", ui.OnButtonReconnectClicked);
        Make(main, "Group Name and Server/Name Input/Player Name Input", typeof(TMP_InputField));
        Make(main, "Group Name and Server/Connecting Icon");
        Make(main, "Group Name and Server/Connecting Label", typeof(TextMeshProUGUI));
        Make(main, "Main Game Version Label", typeof(TextMeshProUGUI));
        Button(main, "Remove Ads Button", ui.OnButtonRemoveAdsClicked);
        Make(main, "Google Play Button", typeof(Button));
        Make(main, "Game Center Button", typeof(Button));
        Button(main, "Fish Button", ui.OnButtonSelectFishClicked);
        Button(main, "Settings Button", ui.OnButtonSettingsClicked);
        Button(main, "Help Button", ui.OnButtonHelpClicked);
        Button(main, "More Games Button", ui.OnCalbevexMoregamesClicked);
        Button(main, "Badge 1 Button", ui.OnMobileBadge1Clicked);
        Button(main, "Badge 2 Button", ui.OnMobileBadge2Clicked);

        Transform menu = main.parent;
        Transform selectFish = Make(menu, "Select Fish Submenu").transform;
        Make(selectFish, "Scroll View", typeof(ScrollRect), typeof(UIInventoryScrollView));
        Make(selectFish, "Scroll View/Content/Grid", typeof(GridLayoutGroup));
        Button(selectFish, "OK Button", ui.OnFishButtonOkClicked);
        Button(selectFish, "Back Button", ui.OnFishBackClicked);

        Transform help = Make(menu, "Help Submenu").transform;
        Button(help, "Website Button", ui.OnCalbevexWebsiteClicked);
        Button(help, "Facebook Button", ui.OnCalbevexFacebookClicked);
        Button(help, "Twitter Button", ui.OnCalbevexTwitterClicked);
        Button(help, "Youtube Button", ui.OnCalbevexYoutubeClicked);
        Button(help, "Back Button", ui.OnButtonHelpBackClicked);

        Transform selectServer = Make(menu, "Select Server Submenu").transform;
        Button(selectServer, "Automatic Button", ui.OnServerAutomaticClicked);
        Button(selectServer, "Amsterdam Button", ui.OnServerAmsterdamClicked);
        Button(selectServer, "Singapore Button", ui.OnServerSingaporeClicked);
        Button(selectServer, "Melbourne Button", ui.OnServerMelbourneClicked);
        Button(selectServer, "Montreal Button", ui.OnServerMontrealClicked);
        Button(selectServer, "Tokyo Button", ui.OnServerTokyoClicked);
        Button(selectServer, "Sao Paulo Button", ui.OnServerSaoPauloClicked);
        Button(selectServer, "Washington Button", ui.OnServerWashingtonClicked);
        Button(selectServer, "San Jose Button", ui.OnServerSanJoseClicked);
        Button(selectServer, "Back Button", ui.OnButtonSelectServerBackClicked);

        Transform settings = Make(menu, "Settings Submenu").transform;
        Button(settings, "Select Server Button", ui.OnButtonSelectServerClicked);
        Make(settings, "Select Server Button/Server Label", typeof(TextMeshProUGUI));
        Button(settings, "Music Button", ui.OnButtonToggleMusicClicked).GetComponent<RectTransform>().anchoredPosition = new Vector2(-130, 0);
        Make(settings, "Music Button/Negative Cross");
        Button(settings, "Sound Button", ui.OnButtonToggleSoundClicked).GetComponent<RectTransform>().anchoredPosition = new Vector2(130, 0);
        Make(settings, "Sound Button/Negative Cross");
        Button(settings, "Select Controls Button", ui.OnButtonSelectControlMethodClicked);
        Button(settings, "Restore Purchases Button", ui.OnButtonRestorePurchasesClicked);
        Button(settings, "Back Button", ui.OnButtonSettingsBackClicked);

        Transform exitGame = Make(menu, "Exit Game Submenu").transform;
        Button(exitGame, "Yes Button", ui.OnMobileQuitYesClicked);
        Button(exitGame, "No Button", ui.OnMobileQuitNoClicked);

        Transform controls = Make(menu, "Select Controls Submenu").transform;
        Button(controls, "Tutorial Phone 1", ui.OnButtonSelectControlMethod1Clicked).AddComponent<Animation>();
        foreach (string part in new[] { "Phone/Screen/Move Label", "Phone/Screen/Boost Label", "Phone/Screen/Powerup Label", "Phone/Hand Right", "Phone/Hand Left" })
            Make(controls, "Tutorial Phone 1/" + part);
        Button(controls, "Tutorial Phone 2", ui.OnButtonSelectControlMethod2Clicked).AddComponent<Animation>();
        foreach (string part in new[] { "Virtual Stick/Label", "Virtual Stick/Stick/Hand Left", "Button A/Label", "Button B/Label", "Hand Right" })
            Make(controls, "Tutorial Phone 2/Phone/Screen/" + part);
        Button(controls, "Save Button", ui.OnButtonSaveControlMethodClicked);
        Button(controls, "Back Button", ui.OnButtonSelectControlMethodBackClicked);

        Transform overlay = Make(menu, "Overlay").transform;
        Make(overlay, "Label", typeof(TextMeshProUGUI));
        Make(overlay, "Label/Loading Icon");

        Transform ingame = Make(root, "Ingame").transform;
        Make(ingame, "Player Names");
        Make(ingame, "Player Crosshairs");
        Transform hud = Make(ingame, "Hud").transform;
        Make(hud, "Menu Button", typeof(Button));
        foreach (string label in new[] { "Leaderboard/Name Label", "Leaderboard/Rank Label", "Leaderboard/Score Label", "Score/Score Label", "Message/Message Label", "Message/Sub Message Label" })
            Make(hud, label, typeof(TextMeshProUGUI));
        Make(hud, "Boost/Bar").GetComponent<RectTransform>().sizeDelta = new Vector2(200, 20);
        RectTransform powerup = Make(hud, "Powerup").GetComponent<RectTransform>();
        powerup.sizeDelta = new Vector2(120, 120);
        powerup.anchoredPosition = new Vector2(20, -200);
        foreach (string icon in Enum.GetNames(typeof(Powerup)))
            if (icon != "None")
                Make(powerup, icon);
        Make(hud, "Map/Group").GetComponent<RectTransform>().sizeDelta = new Vector2(150, 150);
        Make(hud, "Map/Group/PlayerMapDot");

        Transform ingameMenu = Make(ingame, "Ingame Menu Mobile/Content").transform;
        Make(ingameMenu, "Name Input/Player Name Input", typeof(TMP_InputField));
        Make(ingameMenu, "Close Button", typeof(Button));
        Make(ingameMenu, "Exit Game Button", typeof(Button));

        Transform gameOver = Make(ingame, "Game Over Menu Mobile/Content").transform;
        foreach (string label in new[] { "UI Menu Title/Title", "Score/Score Label", "Score/Best Label" })
            Make(gameOver, label, typeof(TextMeshProUGUI));
        Make(gameOver, "Name Input/Player Name Input", typeof(TMP_InputField));
        Make(gameOver, "Play Again Button", typeof(Button));
        Make(gameOver, "Exit Game Button", typeof(Button));
        Button(gameOver, "Share Button", ui.OnButtonShareScoreClicked);

        Make(root, "Share Watermark/Score Label", typeof(TextMeshProUGUI));
        Make(root, "Share Watermark/Best Label", typeof(TextMeshProUGUI));
        Make(root, "Camera Flash", typeof(SVGImage));
        Make(root, "Transition", typeof(SVGImage));

        foreach (Transform hidden in new[] { settings, selectServer, controls, exitGame, overlay, root.Find("Camera Flash") })
            hidden.gameObject.SetActive(false);
    }

    /// <summary>Creates the UI objects of a path under _parent where missing; the last one gets _components.</summary>
    private static GameObject Make(Transform _parent, string _path, params Type[] _components) {
        Transform current = _parent;
        string[] parts = _path.Split('/');
        for (int i = 0; i < parts.Length; i++) {
            Transform next = current.Find(parts[i]);
            if (next == null) {
                Type[] components = new Type[i == parts.Length - 1 ? _components.Length + 1 : 1];
                components[0] = typeof(RectTransform);
                if (i == parts.Length - 1)
                    _components.CopyTo(components, 1);
                next = new GameObject(parts[i], components).transform;
                next.SetParent(current);
            }
            current = next;
        }
        return current.gameObject;
    }

    /// <summary>A button whose click the scene links to one of UIManager's handlers.</summary>
    private static GameObject Button(Transform _parent, string _path, UnityAction _onClick) {
        GameObject button = Make(_parent, _path, typeof(Button));
        button.GetComponent<Button>().onClick.AddListener(_onClick);
        return button;
    }
}
