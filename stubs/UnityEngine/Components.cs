// Stand-in for the Unity engine's built-in components and assets: Camera, Canvas, MeshRenderer,
// Material, Sprite, Animation, AudioSource and AudioClip. There is no renderer or sound device:
// these keep the state that the scripts set and read.
namespace UnityEngine {
    public class Camera : Behaviour {
        public float orthographicSize = 5;

        /// <summary>An orthographic camera's mapping of a world point to screen pixels.</summary>
        public Vector3 WorldToScreenPoint(Vector3 _position) {
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 offset = _position - transform.position;
            return new Vector3((offset.x / halfWidth + 1) * 0.5f * Screen.width, (offset.y / halfHeight + 1) * 0.5f * Screen.height, offset.z);
        }
    }

    public class Canvas : Behaviour {
    }

    public class MeshRenderer : Component {
        public Material material;
    }

    public class Material : Object {
        public Material(string _name) { name = _name; }
    }

    public class Sprite : Object {
        public Sprite(string _name) { name = _name; }
    }

    /// <summary>A legacy animation player; its clips are not here, only its playing state.</summary>
    public class Animation : Behaviour {
        public bool playAutomatically = true;
        public bool isPlaying;
        public float time;

        public bool Play() { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
        public void Rewind() { time = 0; }
    }

    public class AudioClip : Object {
        public float length;
        public AudioClip(string _name, float _length) { name = _name; length = _length; }
    }

    /// <summary>Plays a clip over game time; there is no sound device, an unmuted start is reported.</summary>
    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1;
        public bool mute;
        public bool loop;
        private float startTime = float.NegativeInfinity;

        public bool isPlaying { get { return clip != null && (loop ? startTime >= 0 : Time.time - startTime < clip.length); } }
        public void Play() {
            startTime = Time.time;
            if (!mute)
                Engine.Report("sound: " + clip.name);
        }
        public void Stop() { startTime = float.NegativeInfinity; }
    }
}
