// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour (with coroutines and Invoke), Transform and RectTransform. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        private string objectName = string.Empty;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static void Destroy(Object _object) {
            GameObject gameObject = _object as GameObject;
            // Only game objects are destroyed here, and at once: the object is deactivated, so
            // OnDisable runs immediately, then detached. Unity also destroys components and other
            // objects, and does so only after the current frame.
            if (gameObject == null)
                return;
            gameObject.SetActive(false);
            gameObject.transform.SetParent(null);
            Engine.roots.Remove(gameObject.transform);
        }
    }

    public class GameObject : Object {
        public Transform transform;
        internal List<Component> components = new List<Component>();
        private bool active = true;

        /// <summary>
        /// Unity names a new game object "New Game Object" by default, not "GameObject".
        /// </summary>
        public GameObject(string _name = "GameObject", params Type[] _components) {
            name = _name;
            transform = Array.IndexOf(_components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(transform);
            foreach (Type type in _components) {
                if (type != typeof(RectTransform))
                    AddComponent(type);
            }
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool _value) {
            if (active == _value)
                return;
            List<MonoBehaviour> before = Engine.Running(this);
            active = _value;
            Engine.ChangeActivity(before, Engine.Running(this));
        }

        public T GetComponent<T>() where T : class {
            foreach (Component component in components) {
                if (component is T)
                    return component as T;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type _type) {
            Component component = (Component)Activator.CreateInstance(_type);
            component.gameObject = this;
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && activeInHierarchy)
                Engine.ChangeActivity(new List<MonoBehaviour>(), new List<MonoBehaviour> { behaviour });
            return component;
        }

        /// <summary>Finds an active object by name, as the engine does.</summary>
        public static GameObject Find(string _name) {
            // Only whole names match here, whereas Unity's Find also follows a '/' path through
            // the hierarchy.
            foreach (Transform transform in Engine.AllTransforms()) {
                if (transform.name == _name && transform.gameObject.activeInHierarchy)
                    return transform.gameObject;
            }
            return null;
        }
    }

    public class Component : Object {
        public GameObject gameObject;
        public virtual Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component {
        private bool isEnabled = true;
        public bool enabled {
            get { return isEnabled; }
            set {
                List<MonoBehaviour> before = Engine.Running(gameObject);
                isEnabled = value;
                Engine.ChangeActivity(before, Engine.Running(gameObject));
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public class Coroutine {
        internal IEnumerator routine;
        internal string methodName;
        internal float resumeAt;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal List<KeyValuePair<string, float[]>> invokes = new List<KeyValuePair<string, float[]>>();

        public Coroutine StartCoroutine(string _methodName) {
            IEnumerator routine = (IEnumerator)GetType().GetMethod(_methodName, Engine.Flags).Invoke(this, null);
            return Begin(routine, _methodName);
        }

        public Coroutine StartCoroutine(IEnumerator _routine) {
            return Begin(_routine, null);
        }

        // Runs the coroutine up to its first yield at once, as the engine does.
        private Coroutine Begin(IEnumerator _routine, string _methodName) {
            Coroutine coroutine = new Coroutine { routine = _routine, methodName = _methodName };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        public void StopCoroutine(string _methodName) {
            coroutines.RemoveAll(c => c.methodName == _methodName);
        }

        public void StopCoroutine(IEnumerator _routine) {
            coroutines.RemoveAll(c => c.routine == _routine);
        }

        public void StopAllCoroutines() {
            coroutines.Clear();
        }

        public void InvokeRepeating(string _methodName, float _time, float _repeatRate) {
            invokes.Add(new KeyValuePair<string, float[]>(_methodName, new float[] { Time.time + _time, _repeatRate }));
        }

        public void CancelInvoke(string _methodName) {
            invokes.RemoveAll(i => i.Key == _methodName);
        }

        private void Advance(Coroutine _coroutine) {
            if (!_coroutine.routine.MoveNext()) {
                coroutines.Remove(_coroutine);
                return;
            }
            // Only WaitForSeconds delays the coroutine. Any other yielded value, including a
            // nested coroutine, resumes it on the next frame, whereas Unity waits for a yielded
            // coroutine to finish.
            WaitForSeconds wait = _coroutine.routine.Current as WaitForSeconds;
            _coroutine.resumeAt = wait != null ? Time.time + wait.seconds : Time.time;
        }

        internal void RunCoroutines() {
            foreach (Coroutine coroutine in coroutines.ToArray()) {
                if (coroutines.Contains(coroutine) && Time.time >= coroutine.resumeAt && isActiveAndEnabled)
                    Advance(coroutine);
            }
        }

        internal void RunInvokes() {
            foreach (KeyValuePair<string, float[]> invoke in invokes.ToArray()) {
                while (invokes.Contains(invoke) && isActiveAndEnabled && Time.time >= invoke.Value[0]) {
                    invoke.Value[0] += invoke.Value[1];
                    GetType().GetMethod(invoke.Key, Engine.Flags).Invoke(this, null);
                }
            }
        }

        internal void Message(string _methodName) {
            MethodInfo method = GetType().GetMethod(_methodName, Engine.Flags, null, Type.EmptyTypes, null);
            if (method != null)
                method.Invoke(this, null);
        }
    }

    public class Transform : Component, IEnumerable {
        private Transform parentTransform;
        private List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public override Transform transform { get { return this; } }
        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }
        public Quaternion localRotation { get { return new Quaternion(localEulerAngles); } set { localEulerAngles = value.eulerAngles; } }

        /// <summary>World position; the parents' positions and scales apply, rotations are left out.</summary>
        public Vector3 position {
            get {
                if (parentTransform == null)
                    return localPosition;
                Vector3 scale = parentTransform.localScale;
                return parentTransform.position + new Vector3(localPosition.x * scale.x, localPosition.y * scale.y, localPosition.z * scale.z);
            }
            set {
                Vector3 offset = parentTransform == null ? value : value - parentTransform.position;
                Vector3 scale = parentTransform == null ? Vector3.one : parentTransform.localScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        /// <summary>Re-parents the transform; its local values stay as they are.</summary>
        public void SetParent(Transform _parent) {
            // Unity's one-argument SetParent keeps the world position by changing the local
            // values. Here the local values stay, so the world position moves with the new parent.
            List<MonoBehaviour> before = Engine.Running(gameObject);
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            else
                Engine.roots.Remove(this);
            parentTransform = _parent;
            if (_parent != null)
                _parent.children.Add(this);
            else
                Engine.roots.Add(this);
            Engine.ChangeActivity(before, Engine.Running(gameObject));
        }

        public void SetSiblingIndex(int _index) {
            if (parentTransform == null)
                return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(Math.Min(Math.Max(_index, 0), parentTransform.children.Count), this);
        }

        /// <summary>Finds a descendant by a path of child names separated by '/', active or not.</summary>
        public Transform Find(string _path) {
            Transform current = this;
            foreach (string part in _path.Split('/')) {
                current = current.children.Find(c => c.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public IEnumerator GetEnumerator() {
            return new List<Transform>(children).GetEnumerator();
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
        // The scene's UI anchors are centred, so the anchored position is the local position.
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
    }
}
