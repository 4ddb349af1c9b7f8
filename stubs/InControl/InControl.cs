// Stand-in for the InControl plug-in's touch controls: a touch button with its idle and busy
// sprites, and the switch that shows or hides all touch controls. There is no touch screen.
using UnityEngine;

namespace InControl {
    public class TouchSprite {
        public Sprite IdleSprite;
        public Sprite BusySprite;
        public bool State;
        /// <summary>The sprite on screen; null shows none.</summary>
        public Sprite shownSprite;

        public void Update(bool _forceUpdate) {
            shownSprite = State ? BusySprite : IdleSprite;
        }
    }

    public class TouchControl : MonoBehaviour {
        public bool shown { get { return TouchManager.ControlsEnabled && isActiveAndEnabled; } }
    }

    public class TouchButtonControl : TouchControl {
        public TouchSprite button = new TouchSprite();
    }

    public static class TouchManager {
        /// <summary>Shows or hides every touch control.</summary>
        public static bool ControlsEnabled = true;
    }
}
