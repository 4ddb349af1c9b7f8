// Stand-in for the LeanTween plug-in: the tweens UIManager starts, run over game time with their
// eases, delays, loops and callbacks by a hidden runner object, as the plug-in does.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutQuad, easeInOutQuad, easeInOutSine, easeInBack, easeOutBack }

public class LTDescr {
    internal GameObject target;
    internal float time, delay, passed;
    internal bool started, pingPong, backward;
    internal int loopCount;
    internal Vector3 from, to, current;
    internal Func<Vector3> get;
    internal Action<Vector3> set;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action<float> onUpdate;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType _ease) { ease = _ease; return this; }
    public LTDescr setDelay(float _delay) { delay = _delay; return this; }
    public LTDescr setOnComplete(Action _onComplete) { onComplete = _onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> _onUpdate) { onUpdate = _onUpdate; return this; }
    /// <summary>Goes to the end and back; -1 loops forever.</summary>
    public LTDescr setLoopPingPong(int _loops) { pingPong = true; loopCount = _loops; return this; }
    /// <summary>Starts again from the beginning; -1 repeats forever.</summary>
    public LTDescr setRepeat(int _repeat) { loopCount = _repeat; return this; }

    /// <summary>Advances the tween; true when it has ended.</summary>
    internal bool Tick(float _deltaTime) {
        if (delay > 0) {
            delay -= _deltaTime;
            if (delay > 0)
                return false;
            _deltaTime = -delay;
        }
        if (!started) {
            started = true;
            from = current = get();
        }
        passed += _deltaTime;
        float ratio = Math.Min(passed / time, 1);
        Apply(backward ? 1 - ratio : ratio);
        if (passed < time)
            return false;
        if (loopCount == 0)
            return true;
        if (loopCount > 0)
            loopCount--;
        passed -= time;
        if (pingPong)
            backward = !backward;
        else
            current = from;
        return false;
    }

    private void Apply(float _ratio) {
        Vector3 value = Vector3.LerpUnclamped(from, to, Ease(_ratio));
        set(value);
        current = value;
    }

    private float Ease(float _t) {
        const float s = 1.70158f;
        switch (ease) {
            case LeanTweenType.easeOutQuad: return -_t * (_t - 2);
            case LeanTweenType.easeInOutQuad: return _t < 0.5f ? 2 * _t * _t : -1 + (4 - 2 * _t) * _t;
            case LeanTweenType.easeInOutSine: return -0.5f * ((float)Math.Cos(Math.PI * _t) - 1);
            case LeanTweenType.easeInBack: return _t * _t * ((s + 1) * _t - s);
            case LeanTweenType.easeOutBack: _t -= 1; return _t * _t * ((s + 1) * _t + s) + 1;
            default: return _t;
        }
    }
}

public class LeanTween : MonoBehaviour {
    private static List<LTDescr> tweens = new List<LTDescr>();
    private static LeanTween runner;

    void Update() {
        foreach (LTDescr tween in tweens.ToArray()) {
            if (tweens.Contains(tween) && tween.Tick(Time.deltaTime)) {
                tweens.Remove(tween);
                if (tween.onComplete != null)
                    tween.onComplete();
            }
        }
    }

    void OnDisable() {
        tweens.Clear();
        runner = null;
    }

    private static LTDescr Add(GameObject _target, float _time, Vector3 _to, Func<Vector3> _get, Action<Vector3> _set) {
        if (runner == null)
            runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
        LTDescr tween = new LTDescr { target = _target, time = Math.Max(_time, 0.0001f), to = _to, get = _get, set = _set };
        tweens.Add(tween);
        return tween;
    }

    public static LTDescr rotateZ(GameObject _gameObject, float _to, float _time) {
        Transform t = _gameObject.transform;
        return Add(_gameObject, _time, new Vector3(_to, 0), () => new Vector3(t.localEulerAngles.z, 0),
            v => t.localEulerAngles = new Vector3(t.localEulerAngles.x, t.localEulerAngles.y, v.x));
    }

    public static LTDescr moveLocalY(GameObject _gameObject, float _to, float _time) {
        Transform t = _gameObject.transform;
        return Add(_gameObject, _time, new Vector3(_to, 0), () => new Vector3(t.localPosition.y, 0),
            v => t.localPosition = new Vector3(t.localPosition.x, v.x, t.localPosition.z));
    }

    public static LTDescr scale(GameObject _gameObject, Vector3 _to, float _time) {
        Transform t = _gameObject.transform;
        return Add(_gameObject, _time, _to, () => t.localScale, v => t.localScale = v);
    }

    public static LTDescr scale(RectTransform _rectTransform, Vector3 _to, float _time) {
        return scale(_rectTransform.gameObject, _to, _time);
    }

    /// <summary>Moves a UI element's anchored position.</summary>
    public static LTDescr move(RectTransform _rectTransform, Vector3 _to, float _time) {
        return Add(_rectTransform.gameObject, _time, _to, () => _rectTransform.anchoredPosition, v => _rectTransform.anchoredPosition = v);
    }

    /// <summary>Tweens a number and hands each value to setOnUpdate's callback.</summary>
    public static LTDescr value(GameObject _gameObject, float _from, float _to, float _time) {
        LTDescr tween = null;
        tween = Add(_gameObject, _time, new Vector3(_to, 0), () => new Vector3(_from, 0), v => {
            if (tween.onUpdate != null)
                tween.onUpdate(v.x);
        });
        return tween;
    }

    /// <summary>Turns by _degrees about the local _axis over _time.</summary>
    public static LTDescr rotateAroundLocal(GameObject _gameObject, Vector3 _axis, float _degrees, float _time) {
        Transform t = _gameObject.transform;
        LTDescr tween = null;
        tween = Add(_gameObject, _time, new Vector3(_degrees, 0), () => Vector3.zero,
            v => t.localEulerAngles = t.localEulerAngles + _axis * (v.x - tween.current.x));
        return tween;
    }

    public static bool isTweening(GameObject _gameObject) {
        return tweens.Exists(t => t.target == _gameObject);
    }

    /// <summary>Stops the object's tweens where they are, without their callbacks.</summary>
    public static void cancel(GameObject _gameObject) {
        tweens.RemoveAll(t => t.target == _gameObject);
    }
}
