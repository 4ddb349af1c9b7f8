using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the host on a fresh device, and reads the screen.</summary>
public abstract class Game {
    protected Game() {
        PlayerPrefs.DeleteAll();
        StoreService.Reset();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    protected static Manager manager { get { return Manager.instance; } }

    /// <summary>Runs host commands; each must be accepted. Returns all they printed.</summary>
    protected static string Do(params string[] _commands) {
        string printed = string.Empty;
        foreach (string command in _commands) {
            string screen = Host.Do(command);
            Assert.True(screen.StartsWith("title") || screen.StartsWith("buttons"), command + ": " + screen);
            printed += screen + "\n";
        }
        return printed;
    }

    /// <summary>Presses a shown button without letting time pass.</summary>
    protected static void Click(string _name) {
        Host.Shown<Button>().First(b => b.name == _name).onClick.Invoke();
    }

    /// <summary>Starts a game with control method 1 saved; online, once connected.</summary>
    protected static void StartGame(bool _local) {
        PlayerPrefs.SetInt("settingsControlMethod", 1);
        Host.Start(_local);
        if (!_local)
            Host.Run(1.1f);
        Do("click Main Play Button");
    }

    protected static bool Shown(string _name) {
        return Engine.AllTransforms().Any(t => t.name == _name && t.gameObject.activeInHierarchy);
    }

    protected static Transform Find(string _path) {
        return GameObject.Find("Canvas").transform.Find(_path);
    }

    protected static bool ShownAt(string _path) {
        return Find(_path).gameObject.activeInHierarchy;
    }

    protected static string Label(string _path) {
        return Find(_path).GetComponent<TextMeshProUGUI>().text;
    }
}
