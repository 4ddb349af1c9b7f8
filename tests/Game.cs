using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host with a fresh device, and reads the screen.</summary>
public abstract class Game {
    protected Game() {
        PlayerPrefs.DeleteAll();
        StoreService.Reset();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    protected static bool Shown(string _name) {
        return Host.Shown<Behaviour>().Any(c => c.name == _name) || Engine.AllTransforms().Any(t => t.name == _name && t.gameObject.activeInHierarchy);
    }

    protected static string Label(string _name) {
        return Host.Shown<TextMeshProUGUI>().First(l => l.name == _name).text;
    }

    protected static Transform Find(string _path) {
        return GameObject.Find("Canvas").transform.Find(_path);
    }
}
