// Stand-in for UnityEngine.Events and UnityEngine.UI: events, Button, ScrollRect, GridLayoutGroup
// and CanvasScaler. There is no renderer: the host presses buttons and drags scroll views.
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 _arg0);

    public class UnityEvent {
        private List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction _call) { listeners.Add(_call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T0> {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> _call) { listeners.Add(_call); }
        public void Invoke(T0 _arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(_arg0); }
    }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;

    public class Button : Behaviour {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : Behaviour {
        private float position;
        /// <summary>0 shows the content's left end, 1 its right end.</summary>
        public float horizontalNormalizedPosition { get { return position; } set { position = Mathf.Clamp(value, 0, 1); } }
    }

    public class GridLayoutGroup : Behaviour {
    }

    public class CanvasScaler : Behaviour {
        public float matchWidthOrHeight;
    }
}
