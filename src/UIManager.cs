/*
 * Runs every menu, overlay and in-game HUD element of the game from one MonoBehaviour. Awake finds
 * each UI object by its path under "Canvas" and wires button and input listeners. Start sets which
 * screens are visible at launch and starts the intro tweens. OnEnable subscribes handlers to
 * static events from the player, networking, input, share and purchase components, and the class
 * raises its own static events when a game starts, a powerup is chosen, the server changes or the
 * nickname is applied. Each frame LateUpdate moves name tags, map markers and crosshairs into
 * canvas space, and while in a room a repeating invoke rebuilds the leaderboard every five
 * seconds. Moves between the menu and the game fade a full-screen transition in, swap screens at
 * the halfway callback while the view is covered, then fade it out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SVGImporter;
using InControl;

/// <summary>
/// Every screen switch is done with SetActive on cached objects, so the visible state is the sum of
/// those flags. Handlers such as OnHardwareBackButtonClicked read the flags back to decide what is
/// on top.
/// </summary>
public class UIManager : MonoBehaviour {
    /// <summary>
    /// Raised at the end of InitGame, after the HUD is visible and the powerup and score display
    /// have been reset.
    /// </summary>
    public delegate void GameStarted();
    public static event GameStarted OnGameStarted;

    /// <summary>
    /// The byte argument is the chosen icon index plus one, which matches the Powerup enum because
    /// ingamePowerupIcons stores each icon at its enum value minus one.
    /// </summary>
    public delegate void PowerupSelected(byte _powerup);
    public static event PowerupSelected OnPowerupSelected;

    /// <summary>
    /// ConnectToServer raises this with the region label the player picked, and
    /// OnButtonReconnectClicked raises it again with the region already stored in the data manager.
    /// </summary>
    public delegate void ServerChanged(string _name);
    public static event ServerChanged OnServerChanged;

    /// <summary>
    /// Raised only from UpdateNickname, and only when PlayerNameChanged has left a change pending.
    /// </summary>
    public delegate void PlayerNickNameChanged(string _name);
    public static event PlayerNickNameChanged OnPlayerNickNameChanged;

    /// <summary>
    /// Used as both the start and the end scale of the level-up message tweens. The message is also
    /// deactivated once it has shrunk back to this size.
    /// </summary>
    private Vector2 hiddenScale = new Vector2(0.001f, 0.001f);
    private Vector2 visibleScale = Vector2.one;
    /// <summary>
    /// The last name typed into any of the three name inputs. UpdateNickname publishes it and
    /// GetPlayerNickName returns it.
    /// </summary>
    private string playerNickName = String.Empty;
    /// <summary>
    /// Marks a nickname that has been typed but not yet published. UpdateNickname clears it when it
    /// applies the name.
    /// </summary>
    private bool playerNickNameChanged;
    private int maxLeaderboardScores = 5; //how many connections should we display in the leaderboard
    /// <summary>
    /// Filled in Start from the game manager. The map formulas divide by topRight minus bottomLeft
    /// on each axis, so the two corners must differ on both x and y.
    /// </summary>
    private Vector2 borderBottomLeft = Vector2.zero;
    private Vector2 borderTopRight = Vector2.zero;

    //Canvas
    [Header("Canvas")]
    private Canvas canvas;
    private RectTransform rectCanvas;
    /// <summary>
    /// Cached in Start rather than in Awake. Until Start runs, both values are zero and
    /// GetScreenPosition maps every point to the origin.
    /// </summary>
    private float canvasWidth;
    private float canvasHeight;
    private CanvasScaler canvasScaler;

    //Camera
    [Header("Camera")]
    private Camera mainCamera;

    //Menus
    [Header("Menus")]
    private GameObject mainMenu;
    private GameObject mainMenuWeb;
    private GameObject mainMenuMobile;

    //Sub menu, Main
    [Header("Sub menu, Main")]
    private GameObject mainSubMenu;
    private GameObject mainTitle;
    private GameObject mainPlayButton;
    private GameObject mainReconnectButton;
    private TMP_InputField mainPlayerNameInput;
    private TextMeshProUGUI mainGameVersionLabel;
    private GameObject mainConnectingToServerIcon;
    private TextMeshProUGUI mainConnectingToServerLabel;
    /// <summary>
    /// Loop condition of AnimateConnectingToServer: once it becomes true, the coroutine exits at
    /// its next quarter-second tick.
    /// </summary>
    private bool connectedToServer;
    private GameObject mainRemoveAdsButton;

    //Sub menu, Select Fish
    [Header("Sub menu, Select Fish")]
    private GameObject selectfishSubMenu;
    private ScrollRect scrollrectSelectFish;
    private UIInventoryScrollView uiinventoryScrollViewSelectFish;
    private GridLayoutGroup gridSelectFish;
    /// <summary>
    /// Built by InitInventory with one slot per inventory fish, in inventory order. A slot stays
    /// null when the pool returns no fish or no button. ClearInventory returns every entry to the
    /// pools and sets the array to null.
    /// </summary>
    private UIInventoryItemButton[] gridSelectFishItems;

    //Sub menu, Help
    [Header("Sub menu, Help")]
    private GameObject helpSubMenu;

    //Sub menu, Select Server
    [Header("Sub menu, Select Server")]
    private GameObject selectServerSubMenu;
    private TextMeshProUGUI selectedServerLabel;

    //Sub menu, Settings
    [Header("Sub menu, Settings")]
    private GameObject settingsSubMenu;

    //Settings, sound buttons
    [Header("Settings, sound buttons")]
    private GameObject negativeCrossMusicButton;
    private GameObject negativeCrossSoundButton;
    private GameObject restorePurchaseButton;

    //Settings, Achievements
    [Header("Settings, Achievements")]
    private Button googlePlayButton;
    private Button gameCenterButton;

    //Sub menu, Select Control Method
    [Header("Sub menu, Select Control Method")]
    private bool selectingControlMethodForFirstTime;
    private GameObject selectControlMethodSubMenu;
    private GameObject selectControlMethodBackButton;
    private RectTransform rectTransformControlMethod1;
    private Animation animationControlMethod1;
    /// <summary>
    /// The objects shown during tutorial 1. Picking method 2 hides them, and picking method 1 shows
    /// them again before its animation replays.
    /// </summary>
    private List<GameObject> animationControlMethod1Objects;
    private RectTransform rectTransformControlMethod2;
    private Animation animationControlMethod2;
    private List<GameObject> animationControlMethod2Objects;
    /// <summary>
    /// Holds the pending choice while the chooser is open. It is written to storage and to the data
    /// manager only when Save is pressed.
    /// </summary>
    private int selectedControlMethod = 1;

    //Sub menu, Exit Game
    [Header("Sub menu, Exit Game")]
    private GameObject exitGameSubMenu;

    //Overlay
    [Header("Overlay")]
    private GameObject overlay;
    private TextMeshProUGUI overlayLabel;
    private GameObject overlayLoadingIcon;

    //In game Hud
    [Header("In game Hud")]
    private GameObject ingame;
    private GameObject ingameHud;
    /// <summary>
    /// Public flag that InitGame and IngameMenuPlayAgainClicked reset to false at the start of each
    /// life.
    /// </summary>
    public bool ingameOverlayInputHold;
    private Transform ingamePlayerNameGroup;
    private Transform ingameCrosshairGroup;
    private Button ingameMenuButton;
    private TextMeshProUGUI ingameLeaderboardRankLabel;
    /// <summary>
    /// These three builders are replaced on every UpdateIngameStats call, and each becomes one
    /// column of the leaderboard text.
    /// </summary>
    private StringBuilder ingameStatsRanks;
    private TextMeshProUGUI ingameLeaderboardNameLabel;
    private StringBuilder ingameStatsNames;
    private TextMeshProUGUI ingameLeaderboardScoreLabel;
    private StringBuilder ingameStatsScores;
    private TextMeshProUGUI ingameScoreLabel;
    private RectTransform ingameBoostBarRect;
    /// <summary>
    /// The bar width from the layout at Awake. LateUpdate scales the bar against this value.
    /// </summary>
    private float ingameBoostBarMaxWidth;
    private RectTransform ingamePowerupRect;
    /// <summary>
    /// Indexed by Powerup value minus one, so the slot order follows the enum, not the child order
    /// in the hierarchy.
    /// </summary>
    private GameObject[] ingamePowerupIcons;
    /// <summary>
    /// Guards SelectRandomPowerup against starting a second roulette. It also tells exit and
    /// game-over code that the AnimatePowerupSelection coroutine has to be stopped.
    /// </summary>
    private bool animatingPowerup;
    /// <summary>
    /// Roulette cursor: the icon shown on the next step, wrapping back to zero after the last icon.
    /// </summary>
    private int ingamePowerupCurrentIndex;
    /// <summary>
    /// The icon the roulette landed on. It is reset to 0 rather than to a "none" value, so after a
    /// reset it points at the first icon.
    /// </summary>
    private int ingamePowerupSelectedIcon;
    /// <summary>
    /// The powerup panel slides between these two positions. The on-screen one is read from the
    /// layout, and the off-screen one is derived from it in Awake.
    /// </summary>
    private Vector2 ingamePowerupOnScreenPosition;
    private Vector2 ingamePowerupOffScreenPosition;
    private RectTransform ingameMessage;
    private TextMeshProUGUI ingameMessageLabel;
    private TextMeshProUGUI ingameSubMessageLabel;
    private RectTransform ingameMap;
    private RectTransform ingameMapGroup;
    private RectTransform ingameMapLocalPlayerMarker;
    private RectTransform ingameMenu;
    private TMP_InputField ingameMenuPlayerNameInput;
    private Button ingameMenuCloseButton;
    private Button ingameMenuExitButton;
    private RectTransform ingameGameOverMenu;
    private GameObject ingameGameOverMenuContent;
    private TextMeshProUGUI ingameGameOverTitleLabel;
    private TMP_InputField ingameGameOverMenuPlayerNameInput;
    private TextMeshProUGUI ingameGameOverScoreLabel;
    private TextMeshProUGUI ingameGameOverBestLabel;
    private Button ingameGameOverMenuPlayAgainButton;
    private Button ingameGameOverMenuExitButton;

    //Virtual Control buttons
    [Header("Virtual Control buttons")]
    private GameObject touchButtonPowerup;
    private TouchButtonControl touchButtonControlPowerup;
    /// <summary>
    /// AnimatePowerupSelection puts one of these on the virtual powerup button according to the
    /// chosen powerup when touch controls are in use.
    /// </summary>
    public Sprite spriteVirtualButtonPowerupAquarium;
    public Sprite spriteVirtualButtonPowerupInvincibility;
    public Sprite spriteVirtualButtonPowerupLaser;
    public Sprite spriteVirtualButtonPowerupBoost;
    public Sprite spriteVirtualButtonPowerupWave;

    //Share Watermark
    [Header("Share Watermark")]
    private GameObject shareWatermark;
    private TextMeshProUGUI shareWatermarkScoreLabel;
    private TextMeshProUGUI shareWatermarkBestLabel;

    //Camera flash
    [Header("Camera flash")]
    private RectTransform rectCameraFlash;
    private SVGImage svgImageCameraFlash;

    //Transition
    [Header("Transition")]
    private RectTransform rectTransition;
    private SVGImage svgTransition;

    //Sea
    [Header("Sea")]
    private MeshRenderer sea;
    /// <summary>
    /// Awake assigns the mobile material to the sea renderer.
    /// </summary>
    public Material seaMaterialWebGL;
    public Material seaMaterialMobile;

    /// <summary>
    /// Each += here has a matching -= in OnDisable. If a pair is left unmatched, a handler runs
    /// twice after the object is re-enabled, or keeps running while the object is disabled.
    /// </summary>
    void OnEnable() {
        InputsManager.OnHardwareBackButtonClicked += OnHardwareBackButtonClicked;
        PlayerScript.OnPlayerScoreIncreased += OnPlayerScoreIncreased;
        PlayerScript.OnPlayerScoreDecreased += OnPlayerScoreDecreased;
        PlayerScript.OnPlayerPowerupActivated += OnPlayerPowerupActivated;
        PlayerScript.OnPlayerPowerupDeactivated += OnPlayerPowerupDeactivated;
        PlayerScript.OnPlayerLevelUpped += OnPlayerLevelUpped;
        PlayerScript.OnPlayerDied += OnPlayerDied;
        NetworkingManager.OnMultiplayerServerConnected += OnMultiplayerServerConnected;
        NetworkingManager.OnMultiplayerServerConnectionFailed += OnMultiplayerServerConnectionFailed;
        NetworkingManager.OnMultiplayerRoomJoined += OnMultiplayerRoomJoined;
        NetworkingManager.OnMultiplayerRoomLeft += OnMultiplayerRoomLeft;
        FishButtonScript.OnFishButtonClicked += OnFishButtonClicked;
        UniShare.OnScreenshotCaptured += OnScreenshotCaptured;
        InAppPurchaseManager.OnInAppPurchaseSuccess += OnInAppPurchaseSuccess;
    }

    /// <summary>
    /// Removes exactly the handlers added in OnEnable, so static events hold no references to a
    /// disabled manager.
    /// </summary>
    void OnDisable() {
        InputsManager.OnHardwareBackButtonClicked -= OnHardwareBackButtonClicked;
        PlayerScript.OnPlayerScoreIncreased -= OnPlayerScoreIncreased;
        PlayerScript.OnPlayerScoreDecreased -= OnPlayerScoreDecreased;
        PlayerScript.OnPlayerPowerupActivated -= OnPlayerPowerupActivated;
        PlayerScript.OnPlayerPowerupDeactivated -= OnPlayerPowerupDeactivated;
        PlayerScript.OnPlayerLevelUpped -= OnPlayerLevelUpped;
        PlayerScript.OnPlayerDied -= OnPlayerDied;
        NetworkingManager.OnMultiplayerServerConnected -= OnMultiplayerServerConnected;
        NetworkingManager.OnMultiplayerServerConnectionFailed -= OnMultiplayerServerConnectionFailed;
        NetworkingManager.OnMultiplayerRoomJoined -= OnMultiplayerRoomJoined;
        NetworkingManager.OnMultiplayerRoomLeft -= OnMultiplayerRoomLeft;
        FishButtonScript.OnFishButtonClicked -= OnFishButtonClicked;
        UniShare.OnScreenshotCaptured -= OnScreenshotCaptured;
        InAppPurchaseManager.OnInAppPurchaseSuccess -= OnInAppPurchaseSuccess;
    }

    // Use this for initialization
    void Awake () {
        // Every later lookup in Awake goes through this canvas's transform, using slash-separated
        // child paths. A renamed or moved object makes the matching Find return null.
        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        if (canvas != null) {
            rectCanvas = canvas.GetComponent<RectTransform>();
            canvasScaler = canvas.GetComponent<CanvasScaler>();
            // A value of 0.5 weighs screen width and height equally when the scaler computes the
            // canvas scale.
            canvasScaler.matchWidthOrHeight = 0.5f;
        }

        // GetScreenPosition uses this camera to convert world positions to screen pixels.
        mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

        if (canvas != null) {
            mainMenuWeb = canvas.transform.Find("Main Menu WebGL").gameObject;
            mainMenuWeb.SetActive(false);
            mainMenuMobile = canvas.transform.Find("Main Menu Mobile").gameObject;
            mainMenuMobile.SetActive(false);
            // The code below picks which children to look up by comparing mainMenu against the two
            // menu references. Mobile-only objects are found only in the mobile branch, and
            // web-only objects only in the web branch.
            mainMenu = mainMenuMobile;

            if (mainMenu != null) {
                mainSubMenu = mainMenu.transform.Find("Main Submenu").gameObject;
                if (mainSubMenu != null) {
                    mainTitle = mainSubMenu.transform.Find("Title").gameObject;
                    mainPlayButton = mainSubMenu.transform.Find("Group Name and Server/Main Play Button").gameObject;
                    mainReconnectButton = mainSubMenu.transform.Find("Group Name and Server/Main Reconnect Button").gameObject;
                    mainPlayerNameInput = mainSubMenu.transform.Find("Group Name and Server/Name Input/Player Name Input").GetComponent<TMP_InputField>();
                    // onEndEdit fires when editing finishes. All three name inputs feed
                    // PlayerNameChanged, which then copies the text into the other two.
                    mainPlayerNameInput.onEndEdit.AddListener(delegate {
                        PlayerNameChanged(mainPlayerNameInput.text);
                    });
                    mainGameVersionLabel = mainSubMenu.transform.Find("Main Game Version Label").GetComponent<TextMeshProUGUI>();
                    mainConnectingToServerIcon = mainSubMenu.transform.Find("Group Name and Server/Connecting Icon").gameObject;
                    mainConnectingToServerLabel = mainSubMenu.transform.Find("Group Name and Server/Connecting Label").GetComponent<TextMeshProUGUI>();


                    // The remove-ads, achievements and platform buttons exist only under the
                    // mobile main submenu. The Google Play button is shown and the Game Center
                    // button is hidden.
                    if (mainMenu == mainMenuMobile) {
                        mainRemoveAdsButton = mainSubMenu.transform.Find("Remove Ads Button").gameObject;
                        googlePlayButton = mainSubMenu.transform.Find("Google Play Button").GetComponent<Button>();
                        gameCenterButton = mainSubMenu.transform.Find("Game Center Button").GetComponent<Button>();
                        googlePlayButton.onClick.AddListener(delegate () {
                            OnGooglePlayGamesClicked();
                        });
                        googlePlayButton.gameObject.SetActive(true);
                        gameCenterButton.gameObject.SetActive(false);
                    }

                    if (mainMenu == mainMenuWeb) {
                        selectedServerLabel = mainSubMenu.transform.Find("Group Name and Server/Select Server Button/Server Label").GetComponent<TextMeshProUGUI>();
                        negativeCrossSoundButton = mainSubMenu.transform.Find("Sound Button/Negative Cross").gameObject;
                        negativeCrossSoundButton.SetActive(false);
                    }
                    
                    // Started by name so that StopCoroutine("AnimateConnectingToServer") in the
                    // connection handlers can stop it. In Unity, only a coroutine started with a
                    // string can be stopped with that string.
                    StartCoroutine("AnimateConnectingToServer");
                }

                // The select-fish scroll view and grid are cached here. InitInventory later fills
                // the grid with pooled buttons.
                selectfishSubMenu = mainMenu.transform.Find("Select Fish Submenu").gameObject;
                if (selectfishSubMenu != null) {
                    scrollrectSelectFish = selectfishSubMenu.transform.Find("Scroll View").GetComponent<ScrollRect>();
                    uiinventoryScrollViewSelectFish = scrollrectSelectFish.GetComponent<UIInventoryScrollView>();
                    gridSelectFish = selectfishSubMenu.transform.Find("Scroll View/Content/Grid").GetComponent<GridLayoutGroup>();
                }

                helpSubMenu = mainMenu.transform.Find("Help Submenu").gameObject;

                selectServerSubMenu = mainMenu.transform.Find("Select Server Submenu").gameObject;

                // Settings, quit dialog, control chooser and overlay are looked up only for the
                // mobile menu. The hardware back handler and the overlay methods rely on these
                // fields being set.
                if (mainMenu == mainMenuMobile) {
                    settingsSubMenu = mainMenu.transform.Find("Settings Submenu").gameObject;
                    // On mobile, the server label sits inside the settings submenu.
                    // SetSelectedServerLabel writes to whichever label was found here.
                    selectedServerLabel = settingsSubMenu.transform.Find("Select Server Button/Server Label").GetComponent<TextMeshProUGUI>();
                    negativeCrossMusicButton = settingsSubMenu.transform.Find("Music Button/Negative Cross").gameObject;
                    negativeCrossMusicButton.SetActive(false);
                    negativeCrossSoundButton = settingsSubMenu.transform.Find("Sound Button/Negative Cross").gameObject;
                    negativeCrossSoundButton.SetActive(false);
                    restorePurchaseButton = settingsSubMenu.transform.Find("Restore Purchases Button").gameObject;
                    // The restore purchases button is found but kept hidden.
                    if (restorePurchaseButton != null)
                        restorePurchaseButton.SetActive(false); //disable not working restore purchase button

                    // Moves the music and sound buttons to x = -130 + 91 = -39 and x = 130 - 91 =
                    // 39, keeping each y, so they sit symmetric about the centre.
                    RectTransform rectMusicButton = settingsSubMenu.transform.Find("Music Button").GetComponent<RectTransform>();
                    rectMusicButton.anchoredPosition = new Vector2(-130 + 91, rectMusicButton.anchoredPosition.y);
                    RectTransform rectSoundButton = settingsSubMenu.transform.Find("Sound Button").GetComponent<RectTransform>();
                    rectSoundButton.anchoredPosition = new Vector2(130 - 91, rectSoundButton.anchoredPosition.y);


                    exitGameSubMenu = mainMenu.transform.Find("Exit Game Submenu").gameObject;


                    selectControlMethodSubMenu = mainMenu.transform.Find("Select Controls Submenu").gameObject;
                    selectControlMethodBackButton = selectControlMethodSubMenu.transform.Find("Back Button").gameObject;

                    rectTransformControlMethod1 = selectControlMethodSubMenu.transform.Find("Tutorial Phone 1").GetComponent<RectTransform>();
                    animationControlMethod1 = rectTransformControlMethod1.GetComponent<Animation>();
                    // With automatic play off, the tutorial animations start only when
                    // OnButtonSelectControlMethod1Clicked or 2Clicked rewinds and plays them.
                    animationControlMethod1.playAutomatically = false;
                    // These five objects belong to tutorial 1 and are toggled together when the
                    // other method is chosen. The list for tutorial 2 below works the same way.
                    animationControlMethod1Objects = new List<GameObject> {
                        selectControlMethodSubMenu.transform.Find("Tutorial Phone 1/Phone/Screen/Move Label").gameObject,
                        selectControlMethodSubMenu.transform.Find("Tutorial Phone 1/Phone/Screen/Boost Label").gameObject,
                        selectControlMethodSubMenu.transform.Find("Tutorial Phone 1/Phone/Screen/Powerup Label").gameObject,
                        selectControlMethodSubMenu.transform.Find("Tutorial Phone 1/Phone/Hand Right").gameObject,
                        selectControlMethodSubMenu.transform.Find("Tutorial Phone 1/Phone/Hand Left").gameObject
                    };
                    rectTransformControlMethod2 = selectControlMethodSubMenu.transform.Find("Tutorial Phone 2").GetComponent<RectTransform>();
                    animationControlMethod2 = rectTransformControlMethod2.GetComponent<Animation>();
                    animationControlMethod2.playAutomatically = false;
                    animationControlMethod2Objects = new List<GameObject> {
                        selectControlMethodSubMenu.transform.Find("Tutorial Phone 2/Phone/Screen/Virtual Stick/Label").gameObject,
                        selectControlMethodSubMenu.transform.Find("Tutorial Phone 2/Phone/Screen/Virtual Stick/Stick/Hand Left").gameObject,
                        selectControlMethodSubMenu.transform.Find("Tutorial Phone 2/Phone/Screen/Button A/Label").gameObject,
                        selectControlMethodSubMenu.transform.Find("Tutorial Phone 2/Phone/Screen/Button B/Label").gameObject,
                        selectControlMethodSubMenu.transform.Find("Tutorial Phone 2/Phone/Screen/Hand Right").gameObject
                    };


                    // The overlay starts with empty text and no spinner. ShowOverlay fills the
                    // text and turns the spinner on when asked.
                    overlay = mainMenu.transform.Find("Overlay").gameObject;
                    if (overlay != null) {
                        overlayLabel = overlay.transform.Find("Label").GetComponent<TextMeshProUGUI>();
                        overlayLabel.text = string.Empty;
                        overlayLoadingIcon = overlay.transform.Find("Label/Loading Icon").gameObject;
                        overlayLoadingIcon.SetActive(false);
                    }
                }
            }

            ingame = canvas.transform.Find("Ingame").gameObject;
            if (ingame != null) {
                //Hud ingame
                ingameHud = ingame.transform.Find("Hud").gameObject;
                // The HUD's own children are found under "Hud", while name tags and crosshairs
                // have their own groups directly under "Ingame".
                if (ingameHud != null) {
                    ingameMenuButton = ingameHud.transform.Find("Menu Button").GetComponent<Button>();
                    ingameMenuButton.onClick.AddListener(delegate () {
                        IngameMenuOpenClicked();
                    });
                    ingamePlayerNameGroup = ingame.transform.Find("Player Names");
                    ingameCrosshairGroup = ingame.transform.Find("Player Crosshairs");
                    ingameLeaderboardNameLabel = ingameHud.transform.Find("Leaderboard/Name Label").GetComponent<TextMeshProUGUI>();
                    ingameLeaderboardRankLabel = ingameHud.transform.Find("Leaderboard/Rank Label").GetComponent<TextMeshProUGUI>();
                    ingameLeaderboardScoreLabel = ingameHud.transform.Find("Leaderboard/Score Label").GetComponent<TextMeshProUGUI>();
                    ingameScoreLabel = ingameHud.transform.Find("Score/Score Label").GetComponent<TextMeshProUGUI>();
                    ingameBoostBarRect = ingameHud.transform.Find("Boost/Bar").GetComponent<RectTransform>();
                    // The full bar width is cached here, and LateUpdate sets the width as a share
                    // of it.
                    ingameBoostBarMaxWidth = ingameBoostBarRect.sizeDelta.x;
                    ingamePowerupRect = ingameHud.transform.Find("Powerup").GetComponent<RectTransform>();
                    // The on-screen position is the layout position. The off-screen x is -(width +
                    // x): for a width of 100 at x = 20 this gives -120, which pushes the panel
                    // fully past the left anchor.
                    ingamePowerupOnScreenPosition = ingamePowerupRect.anchoredPosition;
                    ingamePowerupOffScreenPosition = new Vector2(-(ingamePowerupRect.sizeDelta.x + ingamePowerupRect.anchoredPosition.x), ingamePowerupRect.anchoredPosition.y);
                    // The panel starts hidden and only slides in when SelectRandomPowerup runs.
                    ingamePowerupRect.anchoredPosition = ingamePowerupOffScreenPosition;
                    // The array length equals the child count, so each child has to land on a
                    // distinct slot inside that length.
                    if (ingamePowerupRect.childCount > 0) {
                        ingamePowerupIcons = new GameObject[ingamePowerupRect.childCount];
                        int index;
                        foreach (Transform child in ingamePowerupRect.transform) {
                            // The index is reset for each child and set from the child's name,
                            // then shifted down by one below, so the icon for enum value 1 goes to
                            // slot 0.
                            index = 0;
                            if (child.name == "Boost")
                                index = (int)Powerup.Boost;
                            else if (child.name == "Invincible")
                                index = (int)Powerup.Invincible;
                            else if (child.name == "Wave")
                                index = (int)Powerup.Wave;
                            else if (child.name == "Laser")
                                index = (int)Powerup.Laser;
                            else if (child.name == "Aquarium")
                                index = (int)Powerup.Aquarium;

                            //Powerup.[enums] start at 1
                            index = index - 1;
                            // Slots are filled by enum order. AnimatePowerupSelection and the
                            // switch there depend on slot i meaning enum value i + 1.
                            ingamePowerupIcons[index] = child.gameObject;
                        }
                    }
                    // The level-up message starts hidden. OnPlayerLevelUpped activates it and
                    // scales it up.
                    ingameMessage = ingameHud.transform.Find("Message").GetComponent<RectTransform>();
                    if (ingameMessage != null) {
                        ingameMessageLabel = ingameMessage.Find("Message Label").GetComponent<TextMeshProUGUI>();
                        ingameSubMessageLabel = ingameMessage.Find("Sub Message Label").GetComponent<TextMeshProUGUI>();
                        ingameMessage.gameObject.SetActive(false);
                    }
                    // The map group's size is the scale for every marker position: a world
                    // fraction of 0.5 lands at half the group's width or height.
                    ingameMap = ingameHud.transform.Find("Map").GetComponent<RectTransform>();
                    if (ingameMap != null) {
                        ingameMapGroup = ingameMap.transform.Find("Group").GetComponent<RectTransform>();
                        ingameMapLocalPlayerMarker = ingameMapGroup.transform.Find("PlayerMapDot").GetComponent<RectTransform>();
                    }

                    //Ingame Menu
                    if (mainMenu == mainMenuWeb)
                        ingameMenu = ingame.transform.Find("Ingame Menu WebGL").GetComponent<RectTransform>();
                    else
                        ingameMenu = ingame.transform.Find("Ingame Menu Mobile").GetComponent<RectTransform>();
                    // The three in-game menu listeners are added once here. Close applies the
                    // pending nickname, and Exit leaves the match.
                    if (ingameMenu != null) {
                        ingameMenuPlayerNameInput = ingameMenu.transform.Find("Content/Name Input/Player Name Input").GetComponent<TMP_InputField>();
                        ingameMenuPlayerNameInput.onEndEdit.AddListener(delegate {
                            PlayerNameChanged(ingameMenuPlayerNameInput.text);
                        });
                        ingameMenuCloseButton = ingameMenu.transform.Find("Content/Close Button").GetComponent<Button>();
                        ingameMenuCloseButton.onClick.AddListener(delegate () {
                            IngameMenuCloseClicked();
                        });
                        ingameMenuExitButton = ingameMenu.transform.Find("Content/Exit Game Button").GetComponent<Button>();
                        ingameMenuExitButton.onClick.AddListener(delegate () {
                            IngameMenuExitGameClicked();
                        });
                    }

                    //Game Over menu
                    if (mainMenu == mainMenuWeb)
                        ingameGameOverMenu = ingame.transform.Find("Game Over Menu WebGL").GetComponent<RectTransform>();
                    else
                        ingameGameOverMenu = ingame.transform.Find("Game Over Menu Mobile").GetComponent<RectTransform>();
                    // The game-over screen's content is scaled separately from its root, so
                    // ShowGameOverMenu can pop the content while the root just turns on.
                    if (ingameGameOverMenu != null) {
                        ingameGameOverMenuContent = ingameGameOverMenu.transform.Find("Content").gameObject;
                        ingameGameOverTitleLabel = ingameGameOverMenu.transform.Find("Content/UI Menu Title/Title").GetComponent<TextMeshProUGUI>();
                        ingameGameOverScoreLabel = ingameGameOverMenu.transform.Find("Content/Score/Score Label").GetComponent<TextMeshProUGUI>();
                        ingameGameOverBestLabel = ingameGameOverMenu.transform.Find("Content/Score/Best Label").GetComponent<TextMeshProUGUI>();
                        ingameGameOverMenuPlayerNameInput = ingameGameOverMenu.transform.Find("Content/Name Input/Player Name Input").GetComponent<TMP_InputField>();
                        ingameGameOverMenuPlayerNameInput.onEndEdit.AddListener(delegate {
                            PlayerNameChanged(ingameGameOverMenuPlayerNameInput.text);
                        });
                        ingameGameOverMenuPlayAgainButton = ingameGameOverMenu.transform.Find("Content/Play Again Button").GetComponent<Button>();
                        ingameGameOverMenuPlayAgainButton.onClick.AddListener(delegate () {
                            IngameMenuPlayAgainClicked();
                        });
                        ingameGameOverMenuExitButton = ingameGameOverMenu.transform.Find("Content/Exit Game Button").GetComponent<Button>();
                        ingameGameOverMenuExitButton.onClick.AddListener(delegate () {
                            IngameMenuExitGameClicked();
                        });
                    }
                }

            }

            //Share watermark
            shareWatermark = canvas.transform.Find("Share Watermark").gameObject;
            if (shareWatermark != null) {
                shareWatermarkScoreLabel = shareWatermark.transform.Find("Score Label").GetComponent<TextMeshProUGUI>();
                shareWatermarkBestLabel = shareWatermark.transform.Find("Best Label").GetComponent<TextMeshProUGUI>();
            }

            //Camera flash
            rectCameraFlash = canvas.transform.Find("Camera Flash").GetComponent<RectTransform>();
            // The flash starts white and opaque. AnimateCameraFlash resets it to the same colour
            // each time before fading.
            svgImageCameraFlash = rectCameraFlash.GetComponent<SVGImage>();
            svgImageCameraFlash.color = new Color32(255, 255, 255, 255);

            //Transition
            rectTransition = canvas.transform.Find("Transition").GetComponent<RectTransform>();
            // The transition keeps this RGB throughout. Only the alpha changes, through
            // OnAnimateTransition.
            svgTransition = rectTransition.GetComponent<SVGImage>();
            svgTransition.color = new Color32(51, 204, 246, 255);
            // Hidden until AnimateToGame, AnimateToMainMenu or AnimateTransition turns it on.
            rectTransition.gameObject.SetActive(false);

            //Start view: Main Menu
            mainMenu.SetActive(true);
        }

        //Virtual buttons
        touchButtonPowerup = Manager.instance.transform.Find("Touch Button Powerup").gameObject;
        touchButtonControlPowerup = touchButtonPowerup.GetComponent<TouchButtonControl>();

        //Sea
        sea = GameObject.Find("Sea").GetComponent<MeshRenderer>();
        // The sea renderer is looked up by name, outside the canvas checks, and given the mobile
        // material.
        sea.material = seaMaterialMobile;
    }

    /// <summary>
    /// Only a success for product 1 hides the remove-ads button. Any other product, or a null
    /// purchase, shows it again.
    /// </summary>
    void OnInAppPurchaseSuccess(InAppPurchase _inAppPurchase) {
        if (_inAppPurchase != null && _inAppPurchase.id == Manager.instance.inAppPurchaseManager.GetInAppPurchaseId(1)) {
            mainRemoveAdsButton.SetActive(false);
        }
        else {
            mainRemoveAdsButton.SetActive(true);
        }
    }

    /// <summary>
    /// Opens the platform achievements screen through the achievement manager.
    /// </summary>
    void OnGooglePlayGamesClicked () {
        Manager.instance.achievementManager.OpenAchievements();
    }

    /// <summary>
    /// Hardware back closes the top-most open screen. Submenus are checked first, then the quit
    /// dialog on the main menu, then the in-game menu and game-over screen. While playing with
    /// nothing open, it opens the in-game menu. The order matters because several of these can be
    /// active together. The first-time control chooser, which has no back button, stays open.
    /// </summary>
    void OnHardwareBackButtonClicked () {
        if (selectfishSubMenu.activeSelf)
            OnFishBackClicked();
        else if (helpSubMenu.activeSelf)
            OnButtonHelpBackClicked();
        else if (settingsSubMenu.activeSelf)
            OnButtonSettingsBackClicked();
        else if (selectServerSubMenu.activeSelf)
            OnButtonSelectServerBackClicked();
        else if (selectControlMethodSubMenu.activeSelf && !selectingControlMethodForFirstTime)
            OnButtonSelectControlMethodBackClicked();
        else if (mainMenu.activeSelf && mainSubMenu.activeSelf) {
            // Inside the main menu the quit dialog works as a toggle: a back press with the dialog
            // open acts as "No", and otherwise it opens the dialog and logs the event.
            if (exitGameSubMenu.activeSelf)
                OnMobileQuitNoClicked();
            else {
                Manager.instance.analyticsManager.LogEvent("QuitMenu-Open");
                exitGameSubMenu.SetActive(true);
            }
        }
        else if (ingame.activeSelf && ingameMenu.gameObject.activeSelf)
            IngameMenuCloseClicked();
        else if (ingame.activeSelf && ingameGameOverMenu.gameObject.activeSelf)
            IngameMenuExitGameClicked();
        else if (Manager.instance.gameManager.gameState == GameState.Playing) 
            IngameMenuOpenClicked();
    }

    /// <summary>
    /// The name is only marked as changed when it differs from the last stored value. All three
    /// name inputs are mirrored so they show the same text. Setting input text here does not
    /// re-fire onEndEdit. A pending change stays marked until UpdateNickname applies it.
    /// </summary>
    void PlayerNameChanged(string _name) {
        // Example: with "Fin" stored and clean, typing "Shark" sets the flag. Typing "Fin" again
        // afterwards keeps it set because of the OR, so a later UpdateNickname still publishes the
        // name.
        if (_name != playerNickName || playerNickNameChanged) {
            playerNickNameChanged = true;
        }
        else {
            playerNickNameChanged = false;
        }

        // The new text is stored whether or not it changed, so GetPlayerNickName always returns
        // the latest input.
        playerNickName = _name;
        //Update inputfields
        ingameGameOverMenuPlayerNameInput.text = _name;
        ingameMenuPlayerNameInput.text = _name;
        mainPlayerNameInput.text = _name;
    }

    /// <summary>
    /// Called when a game starts, when the in-game menu closes and on Play Again, so name edits
    /// take effect only at those points.
    /// </summary>
    void UpdateNickname () {
        if (playerNickNameChanged) {
            // The flag is cleared before the event is raised, so a handler that reads the state
            // sees the change as already applied.
            playerNickNameChanged = false;

            if (OnPlayerNickNameChanged != null)
                OnPlayerNickNameChanged(playerNickName);

            // PhotonNetwork.playerName is the local player's name inside the Photon networking
            // library.
            PhotonNetwork.playerName = playerNickName;
        }
    }

    //Virtual Control Overlay, Sensible region of button
    public void IngameOverlayPressed () {
    }

    public void IngameOverlayReleased() {
    }

    /// <summary>
    /// Toggles the in-game menu. Under control method 2, the virtual touch controls are turned off
    /// while the menu is shown and back on when it is hidden, so touches reach the menu.
    /// </summary>
    void IngameMenuOpenClicked () {
        if (ingameMenu.gameObject.activeSelf) {
            ingameMenu.gameObject.SetActive(false);
            if (Manager.instance.dataManager.settingsControlMethod == 2)
                Manager.instance.inputsManager.SetVirtualTouchControls(true);
        }
        else {
            ingameMenu.gameObject.SetActive(true);
            if (Manager.instance.dataManager.settingsControlMethod == 2)
                Manager.instance.inputsManager.SetVirtualTouchControls(false);
        }

        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        Manager.instance.analyticsManager.LogEvent("Ingame-MenuOpen-Clicked");
    }

    /// <summary>
    /// The pending nickname is applied before the menu hides. The virtual controls return only
    /// under control method 2.
    /// </summary>
    void IngameMenuCloseClicked () {
        UpdateNickname();
        ingameMenu.gameObject.SetActive(false);
        if (Manager.instance.dataManager.settingsControlMethod == 2)
            Manager.instance.inputsManager.SetVirtualTouchControls(true);

        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        Manager.instance.analyticsManager.LogEvent("Ingame-MenuClose-Clicked");
    }

    /// <summary>
    /// Leaves the current game. Sounds and any running powerup roulette stop first. The analytics
    /// event depends on whether the game-over screen is open, and that is checked before any UI
    /// changes.
    /// </summary>
    void IngameMenuExitGameClicked () {
        Manager.instance.audioManager.StopGlobalSoundFX();

        if (animatingPowerup) {
            StopCoroutine("AnimatePowerupSelection");
            animatingPowerup = false;
        }

        if (ingame.activeSelf && ingameGameOverMenu.gameObject.activeSelf) 
            Manager.instance.analyticsManager.LogEvent("GameOverMenu-ExitGame-Clicked");
        else 
            Manager.instance.analyticsManager.LogEvent("Ingame-ExitGame-Clicked");

        // The menu music starts crossfading before either exit path changes screens.
        Manager.instance.audioManager.CrossfadeMusic(Music.MainMenu);

        // Local play clears the environment and shows the menu at once. Multiplayer leaves the
        // Photon room and returns through the fade transition.
        if (Manager.instance.gameManager.IsLocalMode()) { //local mode
            Manager.instance.gameManager.ClearEnvironment();
            ShowMainMenu();
        }
        else { //multiplayer mode
            // A master client leaving passes its role on first: the loop picks the first player in
            // the list whose ID differs from the local player's. If no other player is found, no
            // hand-over happens.
            if (PhotonNetwork.isMasterClient) {
                PhotonPlayer[] playerList = PhotonNetwork.playerList;
                if (playerList.Length > 0) {
                    //go through the players
                    for (int i = 0; i < playerList.Length; i++) {
                        //check if it's not ourselves
                        if (playerList[i].ID != PhotonNetwork.player.ID) {
                            // The loop stops at the first other player, so only one
                            // SetMasterClient call is made.
                            PhotonNetwork.SetMasterClient(playerList[i]);
                            break;
                        }
                    }
                }
            }

            PhotonNetwork.LeaveRoom();
            AnimateToMainMenu();
        }

        // Under touch controls, the powerup button's sprites are cleared and the button refreshed
        // with Update(true) before the virtual controls are turned off.
        if (Manager.instance.dataManager.settingsControlMethod == 2) {
            touchButtonControlPowerup.button.IdleSprite = touchButtonControlPowerup.button.BusySprite = null;
            touchButtonControlPowerup.button.Update(true);
            Manager.instance.inputsManager.SetVirtualTouchControls(false);
        }

        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonBackClick);
    }

    /// <summary>
    /// Starts a new life from the game-over screen. The state is set to Respawning and the nickname
    /// applied before RespawnPlayer runs. The HUD and touch controls come back only after the
    /// respawn call.
    /// </summary>
    void IngameMenuPlayAgainClicked (){
        Manager.instance.analyticsManager.LogEvent("GameOverMenu-PlayAgain-Clicked");
        Manager.instance.gameManager.gameState = GameState.Respawning;
        UpdateNickname();
        ingameOverlayInputHold = false;
        Manager.instance.gameManager.RespawnPlayer();
        ingameGameOverMenu.gameObject.SetActive(false);
        ingameHud.SetActive(true);
        if (Manager.instance.dataManager.settingsControlMethod == 2) {
            Manager.instance.inputsManager.SetVirtualTouchControls(true);
            // The powerup button is cleared, so no sprite from the previous life remains until a
            // new powerup is chosen.
            touchButtonControlPowerup.button.IdleSprite = touchButtonControlPowerup.button.BusySprite = null;
            touchButtonControlPowerup.button.Update(true);
        }

        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
    }

    // Use this for initialization
    void Start () {
        // Start runs after every Awake, so the game manager's world borders can be read here.
        // LateUpdate and the map marker methods use them.
        borderBottomLeft = Manager.instance.gameManager.GetWorldBorderBottomLeft();
        borderTopRight = Manager.instance.gameManager.GetWorldBorderTopRight();

        // Every in-game screen starts hidden, and only the main menu's main submenu is shown.
        ingame.SetActive(false);
        ingameHud.SetActive(false);
        ingameGameOverMenu.gameObject.SetActive(false);
        ingameMenu.gameObject.SetActive(false);

        mainMenu.SetActive(true);
        mainSubMenu.SetActive(true);
        // Play and Reconnect both start hidden. In multiplayer, the connection handlers show one
        // of them, and in local mode Play is shown below without waiting.
        mainPlayButton.SetActive(false);
        mainReconnectButton.SetActive(false);
        Manager.instance.audioManager.PlayMusic(Music.MainMenu, 0.0f);

        selectfishSubMenu.SetActive(false);

        helpSubMenu.SetActive(false);

        // The label reads "v " followed by the version string, for example "v 1.2".
        if (mainGameVersionLabel != null)
            mainGameVersionLabel.text = "v " + Manager.instance.gameManager.GetGameVersion();

        //Don't get this when awakening Canvas if you want a dynamic Canvas size that's set at run-time
        if (rectCanvas != null) {
            canvasWidth = rectCanvas.sizeDelta.x;
            canvasHeight = rectCanvas.sizeDelta.y;
        }

        if (Manager.instance.gameManager.IsLocalMode()) //In local mode don't wait for the server connection, show play button
            mainPlayButton.SetActive(true);

        // The title starts at +3 degrees and ping-pongs to -3 over 2 s with a loop count of -1, so
        // it rocks until OnButtonPlayClicked cancels it. ShowMainMenu starts it again.
        mainTitle.transform.localEulerAngles = new Vector3(0,0,3);
        LeanTween.rotateZ(mainTitle, -3, 2f).setLoopPingPong(-1).setEase(LeanTweenType.easeInOutSine);

        //Tweening title fish
        GameObject fishButton = mainSubMenu.transform.Find("Fish Button").gameObject;
        // The fish button's layout y is saved, the button is moved 150 units up, and it then drops
        // back to the saved y over 0.65 s after a 0.1 s delay.
        float fishButtonYPos = fishButton.transform.localPosition.y;
        fishButton.transform.localPosition = new Vector2(fishButton.transform.localPosition.x, fishButton.transform.localPosition.y + 150);
        LeanTween.moveLocalY(fishButton, fishButtonYPos, 0.65f).setEase(LeanTweenType.easeOutBack).setDelay(0.1f);

        //Tweening remove ads button
        if (Manager.instance.inAppPurchaseManager.HasPurchased(1, false)) {
            // After product 1 has been bought, the remove-ads button is hidden and gets no tween.
            mainRemoveAdsButton.SetActive(false);
        }
        else {
            mainRemoveAdsButton.SetActive(true);

            // Like the fish button, it drops from 150 units above its layout position, but starts
            // 0.5 s in.
            float removeAdsYPos = mainRemoveAdsButton.transform.localPosition.y;
            mainRemoveAdsButton.transform.localPosition = new Vector2(mainRemoveAdsButton.transform.localPosition.x, mainRemoveAdsButton.transform.localPosition.y + 150);
            LeanTween.moveLocalY(mainRemoveAdsButton, removeAdsYPos, 0.65f).setEase(LeanTweenType.easeOutBack).setDelay(0.5f); 
        }

        //Tweening settings button
        GameObject settingsButton = mainSubMenu.transform.Find("Settings Button").gameObject;
        // The settings button rises from 100 units below its position, starting at 1.0 s. The help
        // button below starts at 1.25 s, so the buttons arrive one after another.
        float settingsButtonYPos = settingsButton.transform.localPosition.y;
        settingsButton.transform.localPosition = new Vector2(settingsButton.transform.localPosition.x, settingsButton.transform.localPosition.y - 100);
        LeanTween.moveLocalY(settingsButton, settingsButtonYPos, 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(1.0f);

        //Tweening help button
        GameObject helpButton = mainSubMenu.transform.Find("Help Button").gameObject;
        float helpButtonYPos = helpButton.transform.localPosition.y;
        helpButton.transform.localPosition = new Vector2(helpButton.transform.localPosition.x, helpButton.transform.localPosition.y - 100);
        LeanTween.moveLocalY(helpButton, helpButtonYPos, 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(1.25f);

    }

    /// <summary>
    /// Returns the live canvas size, while GetScreenPosition uses the width and height cached in
    /// Start.
    /// </summary>
    public Vector2 GetCanvasSize () {
        return rectCanvas.sizeDelta;
    }

    /// <summary>
    /// Repositions per-player overlays each frame and resizes the boost bar. The bar width is boost
    /// / 100 times the cached maximum, clamped to between 0.001 and that maximum: with a maximum of
    /// 300, boost 50 gives 150, boost 0 gives 0.001 and boost 120 gives 300.
    /// </summary>
    void LateUpdate() {
        //Due to sprite size animations it's necessary to loop through LateUpdate then only Update 
        if (Manager.instance.gameManager.players != null) {
            int totalPlayers = Manager.instance.gameManager.players.Count;
            if (totalPlayers > 0) {
                for (int i = 0; i < totalPlayers; i++) {
                    Player player = Manager.instance.gameManager.players[i];
                    // Overlays are updated only for players whose state is 1, 2 or 3. Players in
                    // any other state keep their last positions.
                    if (player.playerDataScript.state == 1 || player.playerDataScript.state == 3 || player.playerDataScript.state == 2) {
                        if (player.nametag != null) {
                            // The tag sits half the player's y scale below its centre. A player at
                            // y 10 with scale 4 has its tag anchored at world y 8 before the
                            // conversion to canvas space.
                            player.nametag.anchoredPosition = GetScreenPosition(new Vector3(player.playerTransform.position.x, player.playerTransform.position.y - (player.playerTransform.localScale.y * 0.5f), player.playerTransform.position.z));
                        }
                        if (player.mapmarker != null) {
                            // Each axis is normalised between the world borders and scaled to the
                            // map group. With x borders of -50 and 50 and a group width of 200, a
                            // player at x 0 gets (0 + 50) / 100 × 200 = 100.
                            player.mapmarker.anchoredPosition = new Vector2((player.playerTransform.position.x - borderBottomLeft.x) / (borderTopRight.x - borderBottomLeft.x) * ingameMapGroup.sizeDelta.x, ((player.playerTransform.position.y - borderBottomLeft.y) / (borderTopRight.y - borderBottomLeft.y)) * ingameMapGroup.sizeDelta.y);
                        }
                        if (player.crosshair != null) {
                            // The crosshair is placed at the beam origin plus the beam length
                            // along the fish heading. The heading is rot - 90 degrees, converted
                            // to radians, so rot 90 points along +x.
                            player.crosshair.anchoredPosition = GetScreenPosition(player.playerScript.playerFXLaserScript.beam.transform.position + player.playerScript.playerFXLaserScript.GetBeamSize() * new Vector3(Mathf.Cos((player.playerDataScript.rot - 90) * Mathf.Deg2Rad), Mathf.Sin((player.playerDataScript.rot - 90) * Mathf.Deg2Rad)));
                        }
                    }
                }
            }

            //Update boost bar width
            if (Manager.instance.gameManager.localPlayer != null)
                ingameBoostBarRect.sizeDelta = new Vector2(Mathf.Clamp(ingameBoostBarMaxWidth * (Manager.instance.gameManager.localPlayer.playerScript.boost / 100f), 0.001f, ingameBoostBarMaxWidth), ingameBoostBarRect.sizeDelta.y);
        }
    }

    /// <summary>
    /// Uses the same formula as LateUpdate for one player, so a caller can place a tag at once
    /// instead of waiting for the next LateUpdate.
    /// </summary>
    public void SetNametagToPlayerPosition (Player _player) {
        if (_player != null) {
            if (_player.nametag != null) {
                _player.nametag.anchoredPosition = GetScreenPosition(new Vector3(_player.playerTransform.position.x, _player.playerTransform.position.y - (_player.playerTransform.localScale.y * 0.5f), _player.playerTransform.position.z));
            }
        }
    }

    /// <summary>
    /// Uses the same normalisation as LateUpdate for a single player's map marker. Nothing happens
    /// if the player or the marker is null.
    /// </summary>
    public void SetMapmarkerToPlayerPosition(Player _player) {
        if (_player != null) {
            if (_player.mapmarker != null) {
                _player.mapmarker.anchoredPosition = new Vector2((_player.playerTransform.position.x - borderBottomLeft.x) / (borderTopRight.x - borderBottomLeft.x) * ingameMapGroup.sizeDelta.x, ((_player.playerTransform.position.y - borderBottomLeft.y) / (borderTopRight.y - borderBottomLeft.y)) * ingameMapGroup.sizeDelta.y);
            }
        }
    }

    /// <summary>
    /// Setting the flag ends the connecting coroutine's loop. The spinner tween is cancelled
    /// separately, because it repeats forever on its own.
    /// </summary>
    void OnMultiplayerServerConnected() {
        connectedToServer = true;

        if (LeanTween.isTweening(mainConnectingToServerIcon))
            LeanTween.cancel(mainConnectingToServerIcon);

        mainConnectingToServerIcon.SetActive(false);
        StopCoroutine("AnimateConnectingToServer");
        mainConnectingToServerLabel.gameObject.SetActive(false);

        mainReconnectButton.SetActive(false);
        // Play appears at 0.75 scale and springs to full size over 0.375 s.
        mainPlayButton.transform.localScale = new Vector2(0.75f, 0.75f);
        mainPlayButton.SetActive(true);
        LeanTween.scale(mainPlayButton, Vector3.one, 0.375f).setEase(LeanTweenType.easeOutBack);
    }

    void OnMultiplayerServerConnectionFailed() {
        // The error overlay closes by itself after 4 seconds through the delayed HideOverlay.
        ShowOverlay("Can't connect to server. Check your internet connection and try again.", false, 4);

        connectedToServer = false;

        if (LeanTween.isTweening(mainConnectingToServerIcon))
            LeanTween.cancel(mainConnectingToServerIcon);

        mainConnectingToServerIcon.SetActive(false);
        StopCoroutine("AnimateConnectingToServer");
        mainConnectingToServerLabel.gameObject.SetActive(false);

        // Reconnect replaces Play. OnButtonReconnectClicked restarts the connecting animation and
        // raises OnServerChanged again.
        mainReconnectButton.SetActive(true);
        mainPlayButton.SetActive(false);
    }

    void OnMultiplayerRoomJoined() {
        // The first leaderboard update runs after 1 s and then every 5 s. OnMultiplayerRoomLeft
        // cancels it by the same method name.
        InvokeRepeating("UpdateIngameStats", 1.0f, 5); //sync with server
    }

    void OnMultiplayerRoomLeft() {
        CancelInvoke("UpdateIngameStats");
    }

    void OnPlayerPowerupActivated () {
        // The selected icon pulses between 1.2 and 0.9 scale with a 0.5 s ping-pong and a loop
        // count of -1, so the pulse runs until OnPlayerPowerupDeactivated cancels the tween.
        if (ingamePowerupSelectedIcon >= 0) {
            if (ingamePowerupIcons[ingamePowerupSelectedIcon] != null) {
                ingamePowerupIcons[ingamePowerupSelectedIcon].transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
                LeanTween.scale(ingamePowerupIcons[ingamePowerupSelectedIcon], new Vector3(0.9f, 0.9f, 1.0f), 0.5f).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong(-1);
            }
        }
        // Under touch controls, the powerup button is cleared once the powerup is in use.
        if (Manager.instance.dataManager.settingsControlMethod == 2) {
            touchButtonControlPowerup.button.IdleSprite = touchButtonControlPowerup.button.BusySprite = null;
            touchButtonControlPowerup.button.Update(true);
        }
    }

    void OnPlayerPowerupDeactivated () {
        // The pulse tween is stopped before the panel slides off-screen over 0.5 s.
        // OnPowerupIconOffScreen then resets the icon's scale.
        if (LeanTween.isTweening(ingamePowerupIcons[ingamePowerupSelectedIcon])) {
            LeanTween.cancel(ingamePowerupIcons[ingamePowerupSelectedIcon]);
        }
        LeanTween.move(ingamePowerupRect, ingamePowerupOffScreenPosition, 0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(OnPowerupIconOffScreen);      
    }

    /// <summary>
    /// "Score x N" shows the new level number. The message grows from hiddenScale over 0.2 s, then
    /// AnimationLevelUpHalfway holds it.
    /// </summary>
    void OnPlayerLevelUpped(byte _newLevel) {
        ingameMessageLabel.text = "Level up!";
        ingameSubMessageLabel.text = "Score x " + _newLevel;
        ingameMessage.transform.localScale = hiddenScale;
        ingameMessage.gameObject.SetActive(true);
        Manager.instance.audioManager.PlaySoundFx(SoundFX.LevelUp);
        LeanTween.scale(ingameMessage, visibleScale, 0.2f).setEase(LeanTweenType.easeOutBack).setOnComplete(AnimationLevelUpHalfway);
    }

    public RectTransform GetLocalPlayerMapMarker () {
        return ingameMapLocalPlayerMarker;
    }

    /// <summary>
    /// The HUD score goes to "0" and the powerup panel snaps off-screen without a tween. The
    /// game-over title comes from the powerup that caused the death: Invincible and Laser have
    /// their own text, and anything else reads as eaten.
    /// </summary>
    void OnPlayerDied (int _size, Powerup _powerupThatKilled) {
        ingameScoreLabel.text = "0";
        ingamePowerupRect.anchoredPosition = ingamePowerupOffScreenPosition;
        if (_powerupThatKilled == Powerup.Invincible)
            ingameGameOverTitleLabel.text = "You were shocked!";
        else if (_powerupThatKilled == Powerup.Laser)
            ingameGameOverTitleLabel.text = "You were fried!";
        else
            ingameGameOverTitleLabel.text = "You were eaten!";
    }

    /// <summary>
    /// The message stays at full size for 3 s, shrinks over 0.2 s, and AnimationLevelUpDone then
    /// deactivates it.
    /// </summary>
    void AnimationLevelUpHalfway () {
        ingameMessage.transform.localScale = visibleScale;
        LeanTween.scale(ingameMessage, hiddenScale, 0.2f).setEase(LeanTweenType.easeInBack).setOnComplete(AnimationLevelUpDone).setDelay(3.0f);
    }

    void AnimationLevelUpDone () {
        ingameMessage.transform.localScale = hiddenScale;
        ingameMessage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs when the panel has finished sliding off-screen. The icon's scale is set back to 1 so
    /// the next pulse starts from normal size.
    /// </summary>
    void OnPowerupIconOffScreen () {
        ingamePowerupIcons[ingamePowerupSelectedIcon].transform.localScale = Vector3.one;
        ingamePowerupSelectedIcon = 0; //reset selected powerup in case you get shocked
    }

    /// <summary>
    /// Cycles the label through one, two and three dots every 0.25 s: count runs 1, 2, 3 and then
    /// wraps to 1. The spinner is a tween with a repeat count of -1, so the connection handlers
    /// cancel it separately.
    /// </summary>
    IEnumerator AnimateConnectingToServer () {
        int count = 1;
        mainConnectingToServerLabel.text = "Connecting to server.";
        mainConnectingToServerLabel.gameObject.SetActive(true);
        mainConnectingToServerIcon.SetActive(true);
        LeanTween.rotateAroundLocal(mainConnectingToServerIcon, Vector3.forward, -360.0f, 1.0f).setRepeat(-1);

        // The flag is checked only between waits, so the loop ends at most 0.25 s after a
        // connection is reported, or immediately when StopCoroutine runs.
        while (!connectedToServer) {
            yield return new WaitForSeconds(0.25f);

            if (count == 1)
                mainConnectingToServerLabel.text = "Connecting to server.";
            else if (count == 2)
                mainConnectingToServerLabel.text = "Connecting to server..";
            else if (count == 3)
                mainConnectingToServerLabel.text = "Connecting to server...";

            count++;
            if (count > 3)
                count = 1;
        }

        yield break;
    }

    /// <summary>
    /// Rebuilds the leaderboard columns from the current players. Only the master client also runs
    /// the game manager's powerup check on this five-second tick.
    /// </summary>
    public void UpdateIngameStats () {
        if (PhotonNetwork.isMasterClient) {
            Manager.instance.gameManager.CheckPowerups();
        }

        //Update leaderboard and map
        if (Manager.instance.gameManager.players != null) {
            int totalPlayers = Manager.instance.gameManager.players.Count;

            if (totalPlayers > 0) { //if there are more than 0 players to respawn
                PlayerScore[] playerScores = new PlayerScore[totalPlayers];

                for (int i = 0; i < totalPlayers; i++) {
                    PlayerDataScript player = Manager.instance.gameManager.players[i].playerDataScript;
                    if (player != null) {
                        // Only players in state 1 or 3 are ranked. Every other slot gets a
                        // placeholder whose score is -10 - i and whose name is empty.
                        if (player.state == 1 || player.state == 3) {
                            playerScores[i] = new PlayerScore(player.score, player.nickname); //Only use players that can be attacked or are being animated by their own death ex. playing a firework
                        }
                        else {
                            // Placeholder scores are negative and differ for each slot: slot 0
                            // gets -10 and slot 2 gets -12. They sort below every real score of
                            // zero or more.
                            playerScores[i] = new PlayerScore(-10 - i, String.Empty);
                        }
                    }
                }

                //Sort scores from highest to lowest
                Array.Sort(playerScores, delegate (PlayerScore score1, PlayerScore score2) {
                    // Comparing score2 to score1 sorts from high to low. Scores 30, -11 and 50
                    // come out as 50, 30, -11.
                    return score2.score.CompareTo(score1.score);
                });

                //Update text
                ingameStatsRanks = new StringBuilder();
                ingameStatsNames = new StringBuilder();
                ingameStatsScores = new StringBuilder();

                int totalScores = 0;
                for (int i = 0; i < totalPlayers; i++) {
                    // A row is skipped only when the score is negative and the name empty, which
                    // is a placeholder. Since placeholders sort last, the ranks printed from i + 1
                    // stay consecutive.
                    if (playerScores[i].score >= 0 || playerScores[i].name != String.Empty) {
                        if (i > 0) {
                            ingameStatsRanks.Append("\n");
                            ingameStatsNames.Append("\n");
                            ingameStatsScores.Append("\n");
                        }
                        // Ranks, names and scores go into separate strings with a newline between
                        // rows, and those strings fill the three aligned leaderboard labels.
                        ingameStatsRanks.Append((i+1).ToString());
                        ingameStatsRanks.Append(".");
                        ingameStatsNames.Append(playerScores[i].name);
                        ingameStatsScores.Append(playerScores[i].score.ToString());
                        totalScores++;
                    }

                    // Rows stop once maxLeaderboardScores rows have been written. With the default
                    // of 5, eight ranked players show only the top five.
                    if (totalScores >= maxLeaderboardScores) //Display only specific amount of players in the leaderboard
                        break;
                }

                ingameLeaderboardRankLabel.text = ingameStatsRanks.ToString();
                ingameLeaderboardNameLabel.text = ingameStatsNames.ToString();
                ingameLeaderboardScoreLabel.text = ingameStatsScores.ToString();
            }
        }
    }

    /// <summary>
    /// The ratios are fractions of the map, from 0 at the bottom-left to 1 at the top-right. A
    /// ratio of 0.25 on a 200-wide group gives an x of 50.
    /// </summary>
    public void UpdateMapDotPosition (RectTransform _mapDot, float _xPosRatio, float _yPosRatio) {
        _mapDot.anchoredPosition = new Vector2(_xPosRatio * ingameMapGroup.sizeDelta.x, _yPosRatio * ingameMapGroup.sizeDelta.y);
    }

    public string GetPlayerNickName () {
        return playerNickName;
    }

    public Transform GetIngamePlayerNameGroup () {
        return ingamePlayerNameGroup;
    }

    public Transform GetIngameMapGroup() {
        return ingameMapGroup.transform;
    }

    public Transform GetIngameCrosshairGroup () {
        return ingameCrosshairGroup.transform;
    }

    /// <summary>
    /// Stops the rocking title. A saved control method of 0 means none has been chosen yet, so the
    /// chooser opens in first-time mode with method 1 preselected. Otherwise the game starts
    /// through the fade transition.
    /// </summary>
    public void OnButtonPlayClicked () {
        if (LeanTween.isTweening(mainTitle))
            LeanTween.cancel(mainTitle);

        if (Manager.instance.dataManager.settingsControlMethod == 0) { //CONTROL METHOD NOT SELECTED
            mainSubMenu.SetActive(false);
            selectingControlMethodForFirstTime = true;
            selectControlMethodSubMenu.SetActive(true);
            selectControlMethodBackButton.SetActive(false);
            OnButtonSelectControlMethod1Clicked(); //Force select Control Method 1
        }
        else {
            AnimateToGame(); //start new game after animation
        }


        //Analytics
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        // The play event carries the current server region as its "Server" parameter.
        parameters["Server"] = Manager.instance.networkingManager.GetServerRegion();
        Manager.instance.analyticsManager.LogEvent("MainMenu-Play-Clicked", parameters);

        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        // The crossfade to in-game music happens in both branches, including when the control
        // chooser is shown first.
        Manager.instance.audioManager.CrossfadeMusic(Music.Ingame);

    }

    /// <summary>
    /// Resets the connection UI and restarts the dot animation, then raises OnServerChanged with
    /// the region already stored in settings.
    /// </summary>
    public void OnButtonReconnectClicked () {
        connectedToServer = false;
        mainPlayButton.SetActive(false);
        mainReconnectButton.SetActive(false);
        StartCoroutine("AnimateConnectingToServer");
        if (OnServerChanged != null)
            OnServerChanged(Manager.instance.dataManager.settingsServer);
    }

    /// <summary>
    /// Fades the transition alpha from 0 to 1 over 0.5 s. The game is set up in
    /// OnAnimateToGameHalfway, while the screen is fully covered.
    /// </summary>
    void AnimateToGame () {
        svgTransition.color = new Color32(51, 204, 246, 0);
        rectTransition.gameObject.SetActive(true);
        LeanTween.value(this.gameObject, 0.0f, 1.0f, 0.5f).setOnUpdate(OnAnimateTransition).setEase(LeanTweenType.easeInOutSine).setOnComplete(OnAnimateToGameHalfway);
    }

    void OnAnimateToGameHalfway () {
        // The control chooser is hidden here as well, which closes it when the first-time Save
        // started the transition.
        mainMenu.SetActive(false);
        selectControlMethodSubMenu.SetActive(false);
        InitGame();
        LeanTween.value(this.gameObject, 1.0f, 0.0f, 0.5f).setOnUpdate(OnAnimateTransition).setEase(LeanTweenType.easeInOutSine).setOnComplete(OnAnimateTransitionCompleted);
    }

    /// <summary>
    /// Uses the same fade as AnimateToGame. ShowMainMenu runs at the halfway point, when the screen
    /// is fully covered.
    /// </summary>
    void AnimateToMainMenu() {
        svgTransition.color = new Color32(51, 204, 246, 0);
        rectTransition.gameObject.SetActive(true);
        LeanTween.value(this.gameObject, 0.0f, 1.0f, 0.5f).setOnUpdate(OnAnimateTransition).setEase(LeanTweenType.easeInOutSine).setOnComplete(OnAnimateToMainMenuHalfway);
    }

    void OnAnimateToMainMenuHalfway() {
        ShowMainMenu();
        LeanTween.value(this.gameObject, 1.0f, 0.0f, 0.5f).setOnUpdate(OnAnimateTransition).setEase(LeanTweenType.easeInOutSine).setOnComplete(OnAnimateTransitionCompleted);
    }

    /// <summary>
    /// Prepares the HUD for a fresh life and then announces the game start. The pending nickname is
    /// applied before anything else.
    /// </summary>
    void InitGame () {
        UpdateNickname();

        // Any running slide on the powerup panel is cancelled first, so it cannot move the panel
        // back on screen after it snaps off-screen below.
        if (LeanTween.isTweening(ingamePowerupRect.gameObject))
            LeanTween.cancel(ingamePowerupRect.gameObject);

        animatingPowerup = false;
        ingameOverlayInputHold = false;
        ingamePowerupRect.anchoredPosition = ingamePowerupOffScreenPosition;
        ingameGameOverMenu.gameObject.SetActive(false);
        ingameMenu.gameObject.SetActive(false);
        ingameHud.SetActive(true);
        ingame.SetActive(true);
        ingamePowerupSelectedIcon = 0; //reset selected powerup
        ingameScoreLabel.text = "0";

        // Raised last, so subscribers find the HUD already visible and the score already reset.
        if (OnGameStarted != null)
            OnGameStarted();
    }

    /// <summary>
    /// Clearing both sprites and calling Update(true) refreshes the touch button at once, which
    /// hides its icon.
    /// </summary>
    public void HideTouchVirtualPowerupButton () {
        touchButtonControlPowerup.button.IdleSprite = touchButtonControlPowerup.button.BusySprite = null; //hide virtual touch powerup button
        touchButtonControlPowerup.button.Update(true);
    }

    public void OnButtonRemoveAdsClicked () {
        // The overlay has a spinner and no close delay, so it stays open until HideOverlay is
        // called.
        ShowOverlay("Connecting to store...", true);
        Manager.instance.analyticsManager.LogEvent("InApp-Buy-1");
        Manager.instance.inAppPurchaseManager.Buy(1);
    }

    public void OnButtonSelectFishClicked () {
        // The grid is built before the submenu is shown. OnFishBackClicked and
        // OnFishButtonOkClicked return the pooled items through ClearInventory.
        InitInventory();
        Manager.instance.analyticsManager.LogEvent("MainMenu-SelectFish-Clicked");
        mainSubMenu.SetActive(false);
        selectfishSubMenu.SetActive(true);

        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
    }

    void InitInventory () {
        // For each fish in the inventory, a pooled fish model is placed inside a pooled grid
        // button. The buttons are recorded in gridSelectFishItems in inventory order.
        Fish[] inventoryFish = Manager.instance.inventoryManager.GetInventoryFish();
        int totalInventoryFish = inventoryFish.Length;
        // With an empty inventory, the array is not reassigned, and the scroll view receives
        // whatever value the array already held.
        if (totalInventoryFish > 0) {
            gridSelectFishItems = new UIInventoryItemButton[totalInventoryFish];

            for (int i = 0; i < totalInventoryFish; i++) {
                GameObject newFish = Manager.instance.poolManager.GetFishBySkin(inventoryFish[i].skin);
                if (newFish != null) {
                    GameObject gridButton = Manager.instance.poolManager.GetUIInventoryItemButton();
                    if (gridButton != null) {
                        gridButton.transform.SetParent(gridSelectFish.transform);
                        // The sibling index i keeps the grid order the same as the inventory
                        // order.
                        gridButton.transform.SetSiblingIndex(i);
                        gridButton.transform.localPosition = Vector3.zero;
                        gridButton.transform.localRotation = Quaternion.identity;
                        gridButton.transform.localScale = Vector3.one;

                        newFish.transform.SetParent(gridButton.transform);
                        newFish.transform.localPosition = Vector3.zero;
                        newFish.transform.localRotation = Quaternion.identity;
                        // The fish is scaled to 80 × 80 so the world-sized model fits the UI
                        // button.
                        newFish.transform.localScale = new Vector3(80, 80, 1);
                        FishScript fish = newFish.GetComponent<FishScript>();
                        fish.SetSkin(inventoryFish[i].skin);

                        UIInventoryItemButton inventoryButton = gridButton.GetComponent<UIInventoryItemButton>();
                        // The button index is 1-based (i + 1). OnFishButtonOkClicked subtracts one
                        // from the focused child to find the array slot.
                        inventoryButton.index = i + 1;
                        inventoryButton.fishId = inventoryFish[i].id;
                        inventoryButton.fish = newFish;

                        gridSelectFishItems[i] = inventoryButton;
                    }
                }
            }
        }

        // The scroll view gets the items and the player's current fish from the data manager.
        uiinventoryScrollViewSelectFish.InitScrollView(gridSelectFishItems, Manager.instance.dataManager.playerFish);
    }

    void ClearInventory() {
        // Each entry returns its fish to the pool under the skin the fish has, and returns its
        // button. The array is then set to null, so the next InitInventory starts fresh.
        int totalGridButtons = gridSelectFishItems.Length;
        if (totalGridButtons > 0) {
            for (int i = 0; i < totalGridButtons; i++) {
                if (gridSelectFishItems[i] != null) {
                    FishScript fishScript = gridSelectFishItems[i].fish.GetComponent<FishScript>();
                    Manager.instance.poolManager.ReturnFish(fishScript.skin, gridSelectFishItems[i].fish);
                    Manager.instance.poolManager.ReturnUIInventoryItemButton(gridSelectFishItems[i].gameObject);
                }
            }
            gridSelectFishItems = null;
        }
    }

    public void OnButtonHelpClicked () {
        mainSubMenu.SetActive(false);
        helpSubMenu.SetActive(true);

        Manager.instance.analyticsManager.LogEvent("MainMenu-Help-Clicked");
        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
    }

    public void OnButtonHelpBackClicked() {
        helpSubMenu.SetActive(false);
        mainSubMenu.SetActive(true);

        Manager.instance.analyticsManager.LogEvent("HelpMenu-Back-Clicked");
        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonBackClick);
    }

    public void OnButtonToggleMusicClicked () {
        // The logged event describes the state after the toggle: if music is on now, the event
        // says "Off".
        if (Manager.instance.audioManager.GetMusic())
            Manager.instance.analyticsManager.LogEvent("SettingsMenu-ToggleMusic-Off");
        else
            Manager.instance.analyticsManager.LogEvent("SettingsMenu-ToggleMusic-On");

        Manager.instance.audioManager.ToggleMusic();  
    }

    public void SetMusic (bool _on) {
        // The cross over the music button is shown when music is off and hidden when it is on.
        if (_on)
            negativeCrossMusicButton.SetActive(false);
        else
            negativeCrossMusicButton.SetActive(true);
    }

    public void OnButtonToggleSoundClicked () {
        if (Manager.instance.audioManager.GetSounds())
            Manager.instance.analyticsManager.LogEvent("SettingsMenu-ToggleSounds-Off");
        else
            Manager.instance.analyticsManager.LogEvent("SettingsMenu-ToggleSounds-On");

        Manager.instance.audioManager.ToggleSounds();
    }

    /// <summary>
    /// Same rule as SetMusic, applied to the sound effects button's cross.
    /// </summary>
    public void SetSounds (bool _on) {
        if (_on)
            negativeCrossSoundButton.SetActive(false);
        else
            negativeCrossSoundButton.SetActive(true);
    }

    public void OnButtonSelectControlMethodClicked() {
        settingsSubMenu.SetActive(false);
        selectControlMethodSubMenu.SetActive(true);
        Manager.instance.analyticsManager.LogEvent("SettingsMenu-SelectControlMethod-Clicked");

        // The chooser opens on the saved method. Any saved value other than 2 shows method 1.
        selectedControlMethod = Manager.instance.dataManager.settingsControlMethod;
        if (selectedControlMethod == 2)
            OnButtonSelectControlMethod2Clicked();
        else
            OnButtonSelectControlMethod1Clicked();
    }

    /// <summary>
    /// Closing with back discards the pending choice, because only Save writes it.
    /// </summary>
    public void OnButtonSelectControlMethodBackClicked() {
        selectControlMethodSubMenu.SetActive(false);
        settingsSubMenu.SetActive(true);
        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonBackClick);
        Manager.instance.analyticsManager.LogEvent("SelectControlMethodMenu-Back-Clicked");
    }

    public void OnButtonSelectControlMethod1Clicked () {
        // The chosen tutorial goes to full scale and the other to 0.75. The other tutorial's
        // animation is stopped and its objects hidden before this one's objects are shown.
        rectTransformControlMethod1.localScale = Vector2.one;
        rectTransformControlMethod2.localScale = new Vector2(0.75f, 0.75f);

        //Stop control animation 2
        animationControlMethod2.Stop();
        int totalAnimationControlMethod2Objects = animationControlMethod2Objects.Count;
        for (int i = 0; i < totalAnimationControlMethod2Objects; i++) {
            animationControlMethod2Objects[i].SetActive(false);
        }

        //Play control animation 1
        int totalAnimationControlMethod1Objects = animationControlMethod1Objects.Count;
        for (int i = 0; i < totalAnimationControlMethod1Objects; i++) {
            animationControlMethod1Objects[i].SetActive(true);
        }
        // Rewind before Play restarts the tutorial from its first frame, even if it was already
        // playing.
        animationControlMethod1.Rewind();
        animationControlMethod1.Play();

        // Only the pending choice changes here. Storage and the data manager are updated in
        // OnButtonSaveControlMethodClicked.
        selectedControlMethod = 1;

        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        Manager.instance.analyticsManager.LogEvent("SelectControlMethodMenu-ControlMethod1-Clicked");
    }

    public void OnButtonSelectControlMethod2Clicked() {
        rectTransformControlMethod2.localScale = Vector2.one;
        rectTransformControlMethod1.localScale = new Vector2(0.75f, 0.75f);

        //Stop control animation 1
        animationControlMethod1.Stop();
        int totalAnimationControlMethod1Objects = animationControlMethod1Objects.Count;
        for (int i = 0; i < totalAnimationControlMethod1Objects; i++) {
            animationControlMethod1Objects[i].SetActive(false);
        }

        //Play control animation 2
        int totalAnimationControlMethod2Objects = animationControlMethod2Objects.Count;
        for (int i = 0; i < totalAnimationControlMethod2Objects; i++) {
            animationControlMethod2Objects[i].SetActive(true);
        }
        animationControlMethod2.Rewind();
        animationControlMethod2.Play();

        selectedControlMethod = 2;

        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        Manager.instance.analyticsManager.LogEvent("SelectControlMethodMenu-ControlMethod2-Clicked");
    }

    public void OnButtonSaveControlMethodClicked() {
        // The value is written to storage and to the data manager, so the running session uses it
        // at once.
        Manager.instance.storageManager.SaveInt("settingsControlMethod", selectedControlMethod);
        Manager.instance.dataManager.settingsControlMethod = selectedControlMethod;

        // In first-time mode, Save leaves that mode and goes straight into the game. The chooser
        // is hidden when the transition reaches its halfway point.
        if (selectingControlMethodForFirstTime) {
            selectingControlMethodForFirstTime = false;
            AnimateToGame();
        }
        else {
            selectControlMethodSubMenu.SetActive(false);
            settingsSubMenu.SetActive(true);
        }

        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        Manager.instance.analyticsManager.LogEvent("SelectControlMethodMenu-SaveControl-" + selectedControlMethod + "-Clicked");
    }

    public void TakeShareScreenshot () {
        // Fills the share watermark with the score and best-score text, then hides the HUD, the
        // menu and the touch controls so they are not in the capture.
        shareWatermarkScoreLabel.text = Manager.instance.gameManager.playerScore.ToString();
        if (Manager.instance.gameManager.newHighscore)
            shareWatermarkBestLabel.text = "New highscore!";
        else
            shareWatermarkBestLabel.text = "Highscore: " + Manager.instance.dataManager.playerHighscore.ToString();

        ingameHud.SetActive(false);
        ingameMenu.gameObject.SetActive(false);
        if (Manager.instance.dataManager.settingsControlMethod == 2)
            Manager.instance.inputsManager.SetVirtualTouchControls(false);
        // OnScreenshotCaptured runs when UniShare reports the capture. It brings back the HUD and
        // plays the flash.
        Manager.instance.uniShare.TakeScreenshot();
    }

    void OnScreenshotCaptured () {
        AnimateCameraFlash();
        ingameHud.SetActive(true);
    }

    public void AnimateCameraFlash () {
        Manager.instance.audioManager.PlaySoundFx(SoundFX.CameraShutter);
        // The flash is reset to opaque white, then fades from 1 to 0 over 1 s after a 0.1 s delay,
        // and is deactivated when the fade ends.
        svgImageCameraFlash.color = new Color32(255, 255, 255, 255);
        rectCameraFlash.gameObject.SetActive(true);
        LeanTween.value(this.gameObject, 1.0f, 0.0f, 1.0f).setDelay(0.1f).setOnUpdate(OnAnimateCameraFlash).setOnComplete(OnAnimateCameraFlashCompleted);
    }

    void OnAnimateCameraFlash (float _value) {
        // The tween value becomes the alpha byte: 1.0 gives 255 and 0.5 gives 127 after
        // truncation.
        svgImageCameraFlash.color = new Color32(255, 255, 255, (byte)(_value * 255));
    }

    void OnAnimateCameraFlashCompleted () {
        rectCameraFlash.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the transition fully transparent and starts no tween. The alpha stays at 0 until
    /// something else changes it.
    /// </summary>
    public void AnimateTransition () {
        svgTransition.color = new Color32(51, 204, 246, 0);
        rectTransition.gameObject.SetActive(true);
    }

    void OnAnimateTransition (float _value) {
        // Uses the same alpha mapping as the camera flash. Both AnimateToGame and
        // AnimateToMainMenu call this on every tween update.
        svgTransition.color = new Color32(51, 204, 246, (byte)(_value * 255));
    }

    void OnAnimateTransitionCompleted () {
        rectTransition.gameObject.SetActive(false);
    }

    public void OnButtonShareScoreClicked () {
        // The share text includes the current score, and the screenshot is then shared through
        // UniShare.
        Manager.instance.uniShare.ShareText = "🐠 I played www.fishgame.example and scored " + Manager.instance.gameManager.playerScore.ToString() + "! Can you do better? 😂 🐟 #Piranhio";
        Manager.instance.uniShare.ShareScreenshot();
        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        Manager.instance.analyticsManager.LogEvent("GameOverMenu-ShareScore-Clicked");
    }

    /// <summary>
    /// The event carries the new total, so both increases and decreases just print the value.
    /// </summary>
    void OnPlayerScoreIncreased(int _value) {
        ingameScoreLabel.text = _value.ToString();
    }

    void OnPlayerScoreDecreased(int _value) {
        ingameScoreLabel.text = _value.ToString();
    }

    /// <summary>
    /// The name tags are collected into a list first and then returned to the pool, so the loop
    /// never walks the group's children while the pool works on them.
    /// </summary>
    void ClearPlayerNames () {
        if (ingamePlayerNameGroup.childCount > 0) {
            List<Transform> childList = new List<Transform>(ingamePlayerNameGroup.childCount);
            foreach (Transform child in ingamePlayerNameGroup) {
                childList.Add(child);
            }

            for (int i = 0; i < childList.Count; i++) {
                Manager.instance.poolManager.ReturnUIPlayerName(childList[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Returns from a game to the main menu. The in-game layer is hidden, name tags go back to the
    /// pool, the main submenu is shown, and the title rocking starts again.
    /// </summary>
    public void ShowMainMenu () {
        ingame.SetActive(false);
        ClearPlayerNames();
        mainSubMenu.SetActive(true);
        selectfishSubMenu.SetActive(false);
        mainMenu.SetActive(true);

        // The title is reset to +3 degrees before the ping-pong restarts, which matches how Start
        // sets it up.
        mainTitle.transform.localEulerAngles = new Vector3(0, 0, 3);
        LeanTween.rotateZ(mainTitle, -3, 2f).setLoopPingPong(-1).setEase(LeanTweenType.easeInOutSine);

        Manager.instance.analyticsManager.LogEvent("MainMenu-Show");
    }

    public void ShowWebOverlay () {
    }

    public void ShowWebOverlayTop() {
    }

    public void ShowGameOverMenu () {
        Manager.instance.audioManager.StopGlobalSoundFX();

        // A death during the roulette stops the coroutine by name. The flag is then cleared by
        // hand, because the coroutine's last line never runs.
        if (animatingPowerup) { //if player was shocked while animating powerups
            StopCoroutine("AnimatePowerupSelection");
            animatingPowerup = false;
        }

        ingameGameOverScoreLabel.text = Manager.instance.gameManager.playerScore.ToString();
        // A new highscore shows its own label and plays a sound. Otherwise the stored highscore is
        // shown.
        if (Manager.instance.gameManager.newHighscore) {
            ingameGameOverBestLabel.text = "New highscore!";
            Manager.instance.audioManager.PlaySoundFx(SoundFX.NewHighscore);
        }
        else {
            ingameGameOverBestLabel.text = "Highscore: " + Manager.instance.dataManager.playerHighscore.ToString();
        }

        ingameHud.SetActive(false);
        ingameMenu.gameObject.SetActive(false);

        //Tweening
        ingameGameOverMenuContent.transform.localScale = new Vector2(0.75f, 0.75f);
        ingameGameOverMenu.gameObject.SetActive(true);
        LeanTween.scale(ingameGameOverMenuContent, Vector3.one, 0.375f).setEase(LeanTweenType.easeOutBack);

        // Under touch controls, the powerup button is cleared and the virtual controls turned off
        // while the game-over screen is up.
        if (Manager.instance.dataManager.settingsControlMethod == 2) {
            touchButtonControlPowerup.button.IdleSprite = touchButtonControlPowerup.button.BusySprite = null; //hide virtual touch powerup button
            touchButtonControlPowerup.button.Update(true);
            Manager.instance.inputsManager.SetVirtualTouchControls(false);
        }

        //Analytics
        Manager.instance.analyticsManager.LogEvent("GameOverMenu-Show");
        // The game-over ad is requested after the menu is visible and the analytics event has been
        // logged.
        Manager.instance.adManager.ShowGameOverAd();

    }

    public void OnIngameMenuButtonClicked () {
    }

    void OnFishButtonClicked(int _fish, RectTransform _rect) {
    }

    /// <summary>
    /// Hides the fish submenu and returns every pooled grid item without saving a selection.
    /// </summary>
    public void OnFishBackClicked () {
        selectfishSubMenu.SetActive(false);
        mainSubMenu.SetActive(true);
        ClearInventory();

        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonBackClick);
        Manager.instance.analyticsManager.LogEvent("SelectFishMenu-Back-Clicked");
    }

    public void OnFishButtonOkClicked () {
        // The focused child is 1-based, like each button's index. A focused child of 3 reads slot
        // 2 of gridSelectFishItems.
        int selectedChild = uiinventoryScrollViewSelectFish.GetFocusedChild();
        int fishId = gridSelectFishItems[selectedChild - 1].fishId;

        // The chosen fish id is saved before the pooled grid items are returned.
        Manager.instance.dataManager.SetPlayerFish(fishId);

        selectfishSubMenu.SetActive(false);
        mainSubMenu.SetActive(true);
        ClearInventory();

        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        Manager.instance.analyticsManager.LogEvent("SelectFishMenu-SaveFish-" + fishId.ToString() + "-Clicked");
    }

    public void OnButtonSettingsClicked() {
        mainSubMenu.SetActive(false);
        settingsSubMenu.SetActive(true);

        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        Manager.instance.analyticsManager.LogEvent("MainMenu-Settings-Clicked");
    }

    public void OnButtonSettingsBackClicked() {
        settingsSubMenu.SetActive(false);
        mainSubMenu.SetActive(true);

        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonBackClick);
        Manager.instance.analyticsManager.LogEvent("SettingsMenu-Back-Clicked");
    }

    /// <summary>
    /// The server list opens from settings, and its back button and each server choice lead back to
    /// settings.
    /// </summary>
    public void OnButtonSelectServerClicked() {
        settingsSubMenu.SetActive(false);
        selectServerSubMenu.SetActive(true);

        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        Manager.instance.analyticsManager.LogEvent("SettingsMenu-SelectServer-Clicked");
    }

    public void OnButtonSelectServerBackClicked() {
        selectServerSubMenu.SetActive(false);
        settingsSubMenu.SetActive(true);

        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonBackClick);
        Manager.instance.analyticsManager.LogEvent("SelectServerMenu-Back-Clicked");
    }

    /// <summary>
    /// Each server button passes a fixed region label. ConnectToServer stores that exact string,
    /// shows it and sends it out in OnServerChanged.
    /// </summary>
    public void OnServerAutomaticClicked() {
        ConnectToServer("Automatic");
    }

    public void OnServerAmsterdamClicked() {
        ConnectToServer("Europe");
    }

    public void OnServerSingaporeClicked() {
        ConnectToServer("Singapore");
    }

    public void OnServerMelbourneClicked () {
        ConnectToServer("Australia");
    }

    public void OnServerMontrealClicked() {
        ConnectToServer("Canada");
    }

    public void OnServerTokyoClicked() {
        ConnectToServer("Japan");
    }

    public void OnServerSaoPauloClicked () {
        ConnectToServer("Brazil");
    }

    public void OnServerWashingtonClicked() {
        ConnectToServer("USA, east");
    }

    public void OnServerSanJoseClicked() {
        ConnectToServer("USA, west");
    }

    public void SetSelectedServerLabel (string _selectedServer) {
        selectedServerLabel.text = _selectedServer;
    }

    /// <summary>
    /// Saves the chosen region to storage and to the data manager, returns to settings, and updates
    /// the server label. It then resets the connection UI and raises OnServerChanged.
    /// </summary>
    void ConnectToServer (string _serverRegion) {
        Manager.instance.analyticsManager.LogEvent("SelectServerMenu-" + _serverRegion + "-Clicked");
        Manager.instance.storageManager.SaveString("settingsServer", _serverRegion);
        Manager.instance.dataManager.settingsServer = _serverRegion;
        selectServerSubMenu.SetActive(false);
        settingsSubMenu.SetActive(true);

        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        SetSelectedServerLabel(_serverRegion);

        // Clearing the flag hides Play and Reconnect, and the connecting animation then runs until
        // a connection handler reports the result.
        connectedToServer = false;
        mainPlayButton.SetActive(false);
        mainReconnectButton.SetActive(false);
        StartCoroutine("AnimateConnectingToServer");
        if (OnServerChanged != null)
            OnServerChanged(_serverRegion);
    }

    public void OnButtonRestorePurchasesClicked() {
    }

    /// <summary>
    /// Each link button plays a click sound and logs an event before Application.OpenURL opens the
    /// page outside the game.
    /// </summary>
    public void OnCalbevexWebsiteClicked() {
        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        Manager.instance.analyticsManager.LogEvent("HelpMenu-CalbevexWebsite-Clicked");
        Application.OpenURL("http://studio.example");
    }

    public void OnCalbevexFacebookClicked () {
        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        Manager.instance.analyticsManager.LogEvent("HelpMenu-CalbevexFacebook-Clicked");
        Application.OpenURL("http://facebook.com/ExampleStudioPage");
    }

    public void OnCalbevexTwitterClicked() {
        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        Manager.instance.analyticsManager.LogEvent("HelpMenu-CalbevexTwitter-Clicked");
        Application.OpenURL("http://twitter.com/ExampleStudioPage");
    }

    public void OnCalbevexYoutubeClicked () {
        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        Manager.instance.analyticsManager.LogEvent("HelpMenu-CalbevexYoutube-Clicked");
        Application.OpenURL("https://www.youtube.com/examplestudiopage");
    }

    public void OnCalbevexMoregamesClicked () {
        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        Manager.instance.analyticsManager.LogEvent("MainMenu-CalbevexMoreGames-Clicked");
        Application.OpenURL("http://games.studio.example");
    }

    /// <summary>
    /// Starts the roulette unless one is already running. With no powerup held (0), the panel
    /// slides in from off-screen over 0.5 s. If a powerup is held, it is cleared to 0 and the panel
    /// snaps on-screen before the roulette starts.
    /// </summary>
    public void SelectRandomPowerup () {
        if (!animatingPowerup) {
            animatingPowerup = true;
            if (Manager.instance.gameManager.GetPlayerPowerup() == 0) {
                ingamePowerupRect.anchoredPosition = ingamePowerupOffScreenPosition;
                LeanTween.move(ingamePowerupRect, ingamePowerupOnScreenPosition, 0.5f).setEase(LeanTweenType.easeOutQuad);
                StartCoroutine("AnimatePowerupSelection");
            }
            else {
                Manager.instance.gameManager.SetPlayerPowerup(0);
                ingamePowerupRect.anchoredPosition = ingamePowerupOnScreenPosition;
                StartCoroutine("AnimatePowerupSelection");
            }
        }
    }

    /// <summary>
    /// Cycles the icons one at a time from a random start for about 3.5 s, then reports the icon it
    /// stops on. Every step waits 0.05 s until about 1 s has passed. After that each wait is 1.375
    /// times the previous one (0.069, 0.095, 0.13 s and so on), so the cycling slows until the
    /// total passes 3.5 s.
    /// </summary>
    IEnumerator AnimatePowerupSelection () {
        Manager.instance.audioManager.PlaySoundFx(SoundFX.PowerupRoulette);
        float animationDuration = 3.5f;
        float timeElapsed = 0.0f;
        float timestep = 0.05f;
        // Random.Range with int arguments excludes the upper bound, so the start index is a valid
        // slot.
        ingamePowerupCurrentIndex = UnityEngine.Random.Range(0, ingamePowerupIcons.Length);

        while (timeElapsed < animationDuration) {
            yield return new WaitForSeconds(timestep);
            timeElapsed += timestep;

            if (timeElapsed >= 1.0f)
                timestep = timestep * 1.375f;

            // Each step hides every icon and shows the one at the cursor, so exactly one icon is
            // visible after every step.
            for (int i = 0; i < ingamePowerupIcons.Length; i++) {
                ingamePowerupIcons[i].SetActive(false);
            }

            ingamePowerupIcons[ingamePowerupCurrentIndex].SetActive(true);

            // The cursor advances and wraps to 0 after the last slot. With five icons it goes 3,
            // 4, 0, 1, and so on.
            ingamePowerupCurrentIndex++;
            if (ingamePowerupCurrentIndex > ingamePowerupIcons.Length - 1)
                ingamePowerupCurrentIndex = 0;
        }

        Manager.instance.audioManager.PlaySoundFx(SoundFX.PowerupSelected);

        // The chosen icon is the one left visible, which is the last one shown. If none is active,
        // the index stays at 0.
        ingamePowerupSelectedIcon = 0;
        for (int i = 0; i < ingamePowerupIcons.Length; i++) {
            if (ingamePowerupIcons[i].activeSelf) {
                ingamePowerupSelectedIcon = i;
                break;
            }
        }

        //Virtual touch powerup buttons
        if (Manager.instance.dataManager.settingsControlMethod == 2) {
            Sprite buttonSprite = null;

            // Adding one turns the slot index back into the Powerup value, which selects the
            // matching touch button sprite. A value outside the listed cases leaves the sprite
            // null.
            switch (ingamePowerupSelectedIcon + 1) {
                case (int)Powerup.Aquarium:
                    buttonSprite = spriteVirtualButtonPowerupAquarium;
                    break;
                case (int)Powerup.Boost:
                    buttonSprite = spriteVirtualButtonPowerupBoost;
                    break;
                case (int)Powerup.Invincible:
                    buttonSprite = spriteVirtualButtonPowerupInvincibility;
                    break;
                case (int)Powerup.Laser:
                    buttonSprite = spriteVirtualButtonPowerupLaser;
                    break;
                case (int)Powerup.Wave:
                    buttonSprite = spriteVirtualButtonPowerupWave;
                    break;
            }

            // The touch button component is fetched again if its cached reference is null.
            if (touchButtonControlPowerup == null)
                touchButtonControlPowerup = touchButtonPowerup.GetComponent<TouchButtonControl>();
            touchButtonControlPowerup.button.IdleSprite = touchButtonControlPowerup.button.BusySprite = buttonSprite;
            touchButtonControlPowerup.button.Update(true);
        }

        Manager.instance.audioManager.StopSoundFx(SoundFX.PowerupRoulette);

        // The event carries the Powerup value, which is the slot index plus one.
        if (OnPowerupSelected != null)
            OnPowerupSelected((byte)(ingamePowerupSelectedIcon + 1));

        // Cleared last, so SelectRandomPowerup can start a new roulette only after the result has
        // been announced.
        animatingPowerup = false;
    }

    /// <summary>
    /// Shows the overlay with the given text. Any running spinner tween is cancelled before the
    /// spinner is shown or hidden, so rotations never stack. A close delay above zero schedules the
    /// hide, and 0 leaves the overlay open.
    /// </summary>
    public void ShowOverlay (string _text = "", bool _showLoading = false, float _delayToClose = 0) {
        overlayLabel.text = _text;
        if (LeanTween.isTweening(overlayLoadingIcon))
            LeanTween.cancel(overlayLoadingIcon);
        if (_showLoading) {
            overlayLoadingIcon.SetActive(true);
            LeanTween.rotateAroundLocal(overlayLoadingIcon, Vector3.forward, -360.0f, 1.0f).setRepeat(-1);
        }
        else
            overlayLoadingIcon.SetActive(false);
        overlay.SetActive(true);

        // The delay is handed to the coroutine version of HideOverlay, so ShowOverlay returns
        // immediately.
        if (_delayToClose > 0)
            HideOverlay(_delayToClose);
    }

    /// <summary>
    /// Stops the spinner tween before deactivating the overlay.
    /// </summary>
    public void HideOverlay () {
        if (LeanTween.isTweening(overlayLoadingIcon))
            LeanTween.cancel(overlayLoadingIcon);
        overlay.SetActive(false);
    }

    public void HideOverlay(float _delay) {
        StartCoroutine(WaitBeforeHideOverlay(_delay));
    }

    /// <summary>
    /// Waits for the given number of seconds and then calls the immediate HideOverlay.
    /// </summary>
    IEnumerator WaitBeforeHideOverlay(float _delay) {
        yield return new WaitForSeconds(_delay);
        HideOverlay();
    }

    public void OnMobileBadge1Clicked () {
        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        Application.OpenURL("http://bit.ly/examplegameios");
    }

    public void OnMobileBadge2Clicked() {
        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonClick);
        Application.OpenURL("http://bit.ly/examplegameplay");
    }

    /// <summary>
    /// Logs the quit event before Application.Quit ends the application.
    /// </summary>
    public void OnMobileQuitYesClicked() {
        Manager.instance.analyticsManager.LogEvent("Quit");
        Application.Quit();
    }

    /// <summary>
    /// Closes only the quit dialog and leaves the main submenu as it was.
    /// </summary>
    public void OnMobileQuitNoClicked() {
        Manager.instance.audioManager.PlaySoundFx(SoundFX.ButtonBackClick);
        Manager.instance.analyticsManager.LogEvent("QuitMenu-No-Clicked");
        exitGameSubMenu.SetActive(false);
    }

    /// <summary>
    /// Converts a world position to canvas coordinates centred on the canvas middle. The point is
    /// projected to screen pixels and divided by the screen size to get a 0–1 fraction, which is
    /// then scaled by the canvas size cached in Start. On a 1920 × 1080 canvas, a point at the
    /// screen centre gives (0, 0) and one at the right edge gives x = 960.
    /// </summary>
    public Vector3 GetScreenPosition (Transform _transform) {
        float scalePosXToCanvas = mainCamera.WorldToScreenPoint(_transform.position).x / Screen.width;
        float scalePosYToCanvas = mainCamera.WorldToScreenPoint(_transform.position).y / Screen.height;
        // Subtracting half the width and height moves the origin to the canvas centre. The z value
        // is always 0.
        return new Vector3(canvasWidth * scalePosXToCanvas - canvasWidth / 2, (scalePosYToCanvas * canvasHeight) - canvasHeight / 2);
    }

    /// <summary>
    /// Uses the same mapping as the Transform overload, applied to a raw position. LateUpdate,
    /// SetNametagToPlayerPosition and the crosshair placement all call this overload.
    /// </summary>
    public Vector3 GetScreenPosition(Vector3 _position) {
        float scalePosXToCanvas = mainCamera.WorldToScreenPoint(_position).x / Screen.width;
        float scalePosYToCanvas = mainCamera.WorldToScreenPoint(_position).y / Screen.height;
        return new Vector3(canvasWidth * scalePosXToCanvas - canvasWidth / 2, (scalePosYToCanvas * canvasHeight) - canvasHeight / 2);
    }
}
