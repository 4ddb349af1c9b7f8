// Stand-in for the Unity engine's player loop and its static services (Time, Input, Application,
// Screen, PlayerPrefs, Random, Mathf). Not the engine: game time advances by the step the host asks
// for, and what would leave the device (a URL, quitting) is reported to the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
    public static class Engine {
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static List<Transform> roots = new List<Transform>();
        private static bool loading;

        /// <summary>What the stand-ins reported since the host last read them.</summary>
        public static List<string> reports = new List<string>();

        public static void Report(string _text) {
            reports.Add(_text);
        }

        /// <summary>Loads a scene: the build creates its objects, then Awake and OnEnable run in scene order.</summary>
        public static void Load(Action _build) {
            Unload();
            loading = true;
            _build();
            loading = false;
            ChangeActivity(new List<MonoBehaviour>(), Running(null));
        }

        /// <summary>Unloads the scene: OnDisable runs on every running behaviour.</summary>
        public static void Unload() {
            ChangeActivity(Running(null), new List<MonoBehaviour>());
            roots.Clear();
            Time.time = 0;
        }

        /// <summary>Runs one frame of _deltaTime seconds of game time.</summary>
        public static void Step(float _deltaTime) {
            Time.deltaTime = _deltaTime;
            Time.time += _deltaTime;
            List<MonoBehaviour> behaviours = Running(null);
            foreach (MonoBehaviour behaviour in behaviours) {
                if (!behaviour.started && behaviour.isActiveAndEnabled) {
                    behaviour.started = true;
                    behaviour.Message("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours) {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                    behaviour.Message("Update");
            }
            foreach (MonoBehaviour behaviour in behaviours) {
                behaviour.RunCoroutines();
                behaviour.RunInvokes();
            }
            foreach (MonoBehaviour behaviour in behaviours) {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                    behaviour.Message("LateUpdate");
            }
            Input.keysDown.Clear();
        }

        /// <summary>Sends a message to every running behaviour that has the method, as SendMessage does.</summary>
        public static void Broadcast(string _methodName, params object[] _arguments) {
            foreach (MonoBehaviour behaviour in Running(null)) {
                foreach (MethodInfo method in behaviour.GetType().GetMethods(Flags)) {
                    if (method.Name == _methodName && method.GetParameters().Length == _arguments.Length)
                        method.Invoke(behaviour, _arguments);
                }
            }
        }

        public static IEnumerable<Transform> AllTransforms() {
            List<Transform> all = new List<Transform>();
            foreach (Transform root in roots.ToArray())
                Collect(root, all);
            return all;
        }

        private static void Collect(Transform _transform, List<Transform> _all) {
            _all.Add(_transform);
            foreach (Transform child in _transform)
                Collect(child, _all);
        }

        /// <summary>The running behaviours under an object (the whole scene for null), in scene order.</summary>
        internal static List<MonoBehaviour> Running(GameObject _gameObject) {
            List<MonoBehaviour> running = new List<MonoBehaviour>();
            List<Transform> transforms = new List<Transform>();
            if (_gameObject == null)
                transforms.AddRange(AllTransforms());
            else
                Collect(_gameObject.transform, transforms);
            foreach (Transform transform in transforms) {
                foreach (Component component in transform.gameObject.components) {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null && behaviour.isActiveAndEnabled)
                        running.Add(behaviour);
                }
            }
            return running;
        }

        /// <summary>Calls Awake and OnEnable on what started running, OnDisable on what stopped.</summary>
        internal static void ChangeActivity(List<MonoBehaviour> _before, List<MonoBehaviour> _after) {
            if (loading)
                return;
            foreach (MonoBehaviour behaviour in _before) {
                if (!_after.Contains(behaviour)) {
                    behaviour.StopAllCoroutines();
                    behaviour.Message("OnDisable");
                }
            }
            foreach (MonoBehaviour behaviour in _after) {
                if (_before.Contains(behaviour))
                    continue;
                if (!behaviour.awoken) {
                    behaviour.awoken = true;
                    behaviour.Message("Awake");
                }
                behaviour.Message("OnEnable");
            }
        }
    }

    public static class Time {
        public static float time;
        public static float deltaTime;
    }

    public enum KeyCode { Escape }

    public static class Input {
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode _key) {
            return keysDown.Contains(_key);
        }

        /// <summary>The host presses a key (Escape is the device's back key); it is down for the next frame.</summary>
        public static void PressKey(KeyCode _key) {
            keysDown.Add(_key);
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application {
        /// <summary>Set by the host: whether the device has a network.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string _url) {
            Engine.Report("URL opened: " + _url);
        }

        public static void Quit() {
            Engine.Report("quit");
        }
    }

    public static class Screen {
        public static int width = 1280;
        public static int height = 720;
    }

    /// <summary>The device's saved preferences, kept in memory, or in a file once the program's start opens one.</summary>
    public static class PlayerPrefs {
        private static Dictionary<string, object> values = new Dictionary<string, object>();
        private static string file;

        /// <summary>Keeps the values in _file from now on, starting with those it holds.</summary>
        public static void Open(string _file) {
            file = _file;
            if (File.Exists(file))
                foreach (KeyValuePair<string, JsonElement> pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)))
                    values[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : pair.Value.GetString();
        }

        private static void Save() {
            if (file == null)
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }

        public static void SetInt(string _key, int _value) { values[_key] = _value; Save(); }
        public static void SetString(string _key, string _value) { values[_key] = _value; Save(); }
        public static int GetInt(string _key, int _default = 0) { return values.ContainsKey(_key) ? (int)values[_key] : _default; }
        public static string GetString(string _key, string _default = "") { return values.ContainsKey(_key) ? (string)values[_key] : _default; }
        public static bool HasKey(string _key) { return values.ContainsKey(_key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Random {
        private static System.Random generator = new System.Random();

        /// <summary>An int from _min up to but not including _max.</summary>
        public static int Range(int _min, int _max) { return _max <= _min ? _min : generator.Next(_min, _max); }
        public static float Range(float _min, float _max) { return _min + (float)generator.NextDouble() * (_max - _min); }
    }

    public static class Mathf {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180;
        public static float Clamp(float _value, float _min, float _max) { return _value < _min ? _min : (_value > _max ? _max : _value); }
        public static float Cos(float _value) { return (float)Math.Cos(_value); }
        public static float Sin(float _value) { return (float)Math.Sin(_value); }
        public static float Min(float _a, float _b) { return Math.Min(_a, _b); }
    }

    public class WaitForSeconds {
        internal float seconds;
        public WaitForSeconds(float _seconds) { seconds = _seconds; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string _header) { }
    }
}
