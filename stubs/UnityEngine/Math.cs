// Stand-in for the Unity engine's value types: Vector2, Vector3, Quaternion and Color32.
namespace UnityEngine {
    public struct Vector2 {
        public float x, y;
        public Vector2(float _x, float _y) { x = _x; y = _y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static implicit operator Vector3(Vector2 _v) { return new Vector3(_v.x, _v.y, 0); }
        public static implicit operator Vector2(Vector3 _v) { return new Vector2(_v.x, _v.y); }
        public override string ToString() { return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ")"; }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float _x, float _y, float _z = 0) { x = _x; y = _y; z = _z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
        public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
        public static Vector3 operator *(float _f, Vector3 _v) { return new Vector3(_f * _v.x, _f * _v.y, _f * _v.z); }
        public static Vector3 operator *(Vector3 _v, float _f) { return _f * _v; }
        /// <summary>Interpolates without clamping _t, so eases that overshoot can pass the ends.</summary>
        public static Vector3 LerpUnclamped(Vector3 _a, Vector3 _b, float _t) { return _a + (_b - _a) * _t; }
        public override string ToString() { return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ", " + z.ToString("0.##") + ")"; }
    }

    /// <summary>A rotation, kept as its Euler angles.</summary>
    public struct Quaternion {
        /// <summary>
        /// Unity's eulerAngles is worked out from a stored rotation and reads back in the 0 to 360
        /// range. This field keeps the angles exactly as set, so -90 reads back as -90.
        /// </summary>
        public Vector3 eulerAngles;
        public Quaternion(Vector3 _eulerAngles) { eulerAngles = _eulerAngles; }
        public static Quaternion identity { get { return new Quaternion(Vector3.zero); } }
    }

    public struct Color32 {
        public byte r, g, b, a;
        public Color32(byte _r, byte _g, byte _b, byte _a) { r = _r; g = _g; b = _b; a = _a; }
    }
}
