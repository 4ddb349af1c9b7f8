// The host: loads the game's scene, runs its frames, reads one command a line and, after each,
// lets one second of game time pass and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One frame at 60 per second, so Run(1) steps 60 frames.
/// </summary>
public static class Host {
    public const float FrameTime = 1 / 60f;
    /// <summary>
    /// Screen sets this when a "quit" report appears, which ends the command loop in Main; Start
    /// clears it again.
    /// </summary>
    public static bool quit;

    public static void Main(string[] _args) {
        // Stored preferences are opened before the scene loads, from a JSON file in the user's
        // local application data folder.
        PlayerPrefs.Open(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FishGame", "PlayerPrefs.json"));
        Start(Array.IndexOf(_args, "--local") >= 0);
        Console.WriteLine(Screen());
        string line;
        while (!quit && (line = Console.ReadLine()) != null) {
            Console.WriteLine("> " + line);
            Console.WriteLine(Do(line));
        }
    }

    /// <summary>Loads the scene and runs its first second.</summary>
    public static void Start(bool _localMode) {
        quit = false;
        // Reports are cleared first, so the first screen lists only what loading and the first
        // second produced.
        Engine.reports.Clear();
        GameScene.Load(_localMode);
        Run(1);
    }

    /// <summary>Runs frames for _seconds of game time.</summary>
    public static void Run(float _seconds) {
        // The frame count is the seconds divided by FrameTime, rounded: 1 s gives 60 frames, 2.5 s
        // gives 150, and anything below 1/120 s gives none.
        for (int i = 0; i < Math.Round(_seconds / FrameTime); i++)
            Engine.Step(FrameTime);
    }

    /// <summary>Carries out one command, lets a second pass and returns the screen.</summary>
    public static string Do(string _command) {
        // Words are split on single spaces. A blank line yields one empty verb, which gets an
        // unknown-command reply, and doubled spaces leave empty words.
        string[] words = _command.Trim().Split(' ');
        string rest = string.Join(" ", words.Skip(1));
        // Execute returns null on success and a message on refusal; the last argument is the final
        // word, or empty for a bare verb.
        string refused = Execute(words[0], rest, words.Length > 1 ? words[words.Length - 1] : string.Empty);
        if (refused != null)
            return refused;
        Run(1);
        return Screen();
    }

    private static string Execute(string _verb, string _rest, string _last) {
        PlayerScript player = Manager.instance.gameManager.localPlayer != null ? Manager.instance.gameManager.localPlayer.playerScript : null;
        int number;
        switch (_verb) {
            case "click":
                Button button = Shown<Button>().FirstOrDefault(b => b.name == _rest);
                if (button == null)
                    return "no button \"" + _rest + "\" is shown";
                button.onClick.Invoke();
                return null;
            case "type":
                // An input matches when the rest begins with its name and a space: for an input
                // named N, "type N Blue Fin" sets its text to "Blue Fin".
                TMP_InputField input = Shown<TMP_InputField>().FirstOrDefault(i => _rest.StartsWith(i.name + " "));
                if (input == null)
                    return "no such name input is shown";
                input.text = _rest.Substring(input.name.Length + 1);
                // onEndEdit is raised by hand with the new text, so listeners that act on a
                // finished edit run as if the user had confirmed it.
                input.onEndEdit.Invoke(input.text);
                return null;
            case "drag":
                float position;
                // The list's name is everything but the last word: "drag L R 0.25" matches a shown
                // list named "L R" and moves it to position 0.25.
                ScrollRect scroll = Shown<ScrollRect>().FirstOrDefault(s => _rest == s.name + " " + _last);
                if (scroll == null || !float.TryParse(_last, NumberStyles.Float, CultureInfo.InvariantCulture, out position) || position < 0 || position > 1)
                    return "usage: drag NAME 0..1, on a shown list";
                scroll.horizontalNormalizedPosition = position;
                return null;
            case "back":
                Input.PressKey(KeyCode.Escape);
                return null;
            case "wait":
                float seconds;
                // A wait adds to Do's own second: "wait 2" steps 120 frames here and then 60 more,
                // three seconds in all.
                if (!float.TryParse(_rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
                    return "usage: wait SECONDS";
                Run(seconds);
                return null;
            case "network":
                if (_rest != "on" && _rest != "off")
                    return "usage: network off|on";
                Application.internetReachability = _rest == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                return null;
            case "join":
                if (!PhotonNetwork.inRoom || _rest.Length == 0)
                    return "usage: join NICKNAME, while in a room";
                PhotonNetwork.AddRemotePlayer(_rest);
                return null;
        }
        if (player == null)
            return "unknown command, or no player in the game: " + _verb;
        switch (_verb) {
            case "eat":
            case "lose":
                if (!int.TryParse(_rest, out number) || number < 0)
                    return "usage: " + _verb + " N";
                if (_verb == "eat")
                    player.IncreaseScore(number);
                else
                    player.DecreaseScore(number);
                return null;
            case "levelup": player.LevelUp(); return null;
            case "pickup": player.PickupPowerup(); return null;
            case "use": player.UsePowerup(); return null;
            case "die":
                Powerup cause = Powerup.None;
                // With no argument the cause is None; an argument must parse to Invincible or
                // Laser, and Enum.TryParse here matches names case-sensitively.
                if (_rest.Length > 0 && (!Enum.TryParse(_rest, out cause) || (cause != Powerup.Invincible && cause != Powerup.Laser)))
                    return "usage: die [Invincible|Laser]";
                player.Die(cause);
                return null;
        }
        return "unknown command: " + _verb;
    }

    /// <summary>The components of type T on objects shown under the Canvas, in scene order.</summary>
    public static IEnumerable<T> Shown<T>() where T : Component {
        // Keeps active objects under an object named Canvas, each giving its first component of
        // type T; objects without one drop out.
        return Engine.AllTransforms()
            .Where(t => t.gameObject.activeInHierarchy && IsUnderCanvas(t))
            .Select(t => t.GetComponent<T>()).Where(c => c != null);
    }

    private static bool IsUnderCanvas(Transform _transform) {
        // The walk starts at the transform itself, so the Canvas object counts, and any ancestor
        // named Canvas qualifies.
        for (Transform t = _transform; t != null; t = t.parent) {
            if (t.name == "Canvas")
                return true;
        }
        return false;
    }

    /// <summary>What the screen shows, and what the stand-ins reported since the last time.</summary>
    public static string Screen() {
        StringBuilder screen = new StringBuilder();
        Transform canvas = GameObject.Find("Canvas").transform;
        GameObject title = canvas.Find("Main Menu Mobile/Main Submenu/Title").gameObject;
        if (title.activeInHierarchy)
            screen.AppendLine("title: tilted " + title.transform.localEulerAngles.z.ToString("0.#") + " degrees" + (LeanTween.isTweening(title) ? ", swinging" : string.Empty));
        screen.AppendLine("buttons: " + string.Join("  ", Shown<Button>().Select(b => "[" + b.name + "]")));
        foreach (TextMeshProUGUI label in Shown<TextMeshProUGUI>().Where(l => l.text.Length > 0))
            screen.AppendLine(label.transform.parent.name + "/" + label.name + ": " + label.text.Replace("\n", " | "));
        // Leaf RectTransforms with no Behaviour, such as the bare crosshair and map-dot objects
        // GameManager creates, are listed as marks; a scale other than 1, such as 0.5, is
        // appended.
        string[] marks = Shown<RectTransform>().Where(t => t.gameObject.GetComponent<Behaviour>() == null && t.childCount == 0)
            .Select(t => t.parent.name + "/" + t.name + (t.localScale.x != 1 ? " (scale " + t.localScale.x.ToString("0.##") + ")" : string.Empty)).ToArray();
        if (marks.Length > 0)
            screen.AppendLine("shown: " + string.Join(", ", marks));
        foreach (Animation animation in Shown<Animation>())
            screen.AppendLine(animation.name + ": scale " + animation.transform.localScale.x.ToString("0.##") + (animation.isPlaying ? ", playing" : string.Empty));
        RectTransform powerupPanel = (RectTransform)canvas.Find("Ingame/Hud/Powerup");
        if (powerupPanel.gameObject.activeInHierarchy)
            screen.AppendLine("powerup panel: " + (powerupPanel.anchoredPosition.x < 0 ? "off screen" : "on screen"));
        foreach (TMP_InputField input in Shown<TMP_InputField>())
            screen.AppendLine(input.name + ": [" + input.text + "]");
        UIInventoryScrollView fishList = Shown<UIInventoryScrollView>().FirstOrDefault();
        if (fishList != null)
            screen.AppendLine("fish list: " + Shown<UIInventoryItemButton>().Count() + " fish, focused: " + fishList.GetFocusedChild());
        AudioManager audio = Manager.instance.audioManager;
        // Music muted by the switch keeps playing with mute set, so it still appears here, marked
        // muted.
        if (audio.musicSource.isPlaying)
            screen.AppendLine("music: " + audio.musicSource.clip.name + (audio.musicSource.mute ? " (muted)" : string.Empty));
        TouchButtonControl touch = Manager.instance.transform.Find("Touch Button Powerup").GetComponent<TouchButtonControl>();
        if (touch.shown)
            screen.AppendLine("touch controls shown, powerup button: " + (touch.button.shownSprite != null ? touch.button.shownSprite.name : "empty"));
        Player player = Manager.instance.gameManager.localPlayer;
        if (player != null)
            screen.AppendLine("you: score " + player.playerDataScript.score + ", level " + player.playerDataScript.level + ", boost " + (int)player.playerScript.boost
                + ", powerup " + (Powerup)player.playerDataScript.powerup + ", at " + player.playerTransform.position
                + "; powerup pickups in the world: " + Engine.AllTransforms().Count(t => t.name == "Powerup Pickup"));
        foreach (string report in Engine.reports)
            screen.AppendLine("* " + report);
        // This is checked before the clear below, so a "quit" report ends the loop only after this
        // screen is printed.
        quit = Engine.reports.Contains("quit");
        Engine.reports.Clear();
        return screen.ToString().TrimEnd();
    }
}
