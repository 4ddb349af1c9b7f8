// Stand-in for the TextMesh Pro plug-in: a text label and a text input. There is no renderer.
using UnityEngine;
using UnityEngine.Events;

namespace TMPro {
    public class TextMeshProUGUI : Behaviour {
        public string text = string.Empty;
    }

    public class TMP_InputField : Behaviour {
        public class SubmitEvent : UnityEvent<string> { }
        /// <summary>Raised when the user ends an edit; setting text from code does not raise it.</summary>
        public SubmitEvent onEndEdit = new SubmitEvent();
        public string text = string.Empty;
    }
}
