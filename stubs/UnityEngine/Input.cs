// Stand-in for the Unity engine: Input (fed by the host through EngineHost.SetPointer/KeyUp), Touch and Camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public sealed class Input
    {
        private static bool _down;
        private static bool _wasDown;
        private static bool _nextDown;
        private static Vector2 _position;
        private static Vector2 _previous;
        private static Vector2 _nextPosition;
        private static HashSet<string> _keysUp = new HashSet<string>();
        private static HashSet<string> _nextKeysUp = new HashSet<string>();

        internal static void SetPointer(bool down, Vector2 screenPosition)
        {
            _nextDown = down;
            _nextPosition = screenPosition;
        }

        internal static void QueueKeyUp(string key)
        {
            _nextKeysUp.Add(key);
        }

        internal static void BeginFrame()
        {
            _wasDown = _down;
            _previous = _position;
            _down = _nextDown;
            _position = _nextPosition;
            _keysUp = _nextKeysUp;
            _nextKeysUp = new HashSet<string>();
        }

        internal static void ResetState()
        {
            _down = _wasDown = _nextDown = false;
            _position = _previous = _nextPosition = Vector2.zero;
            _keysUp.Clear();
            _nextKeysUp.Clear();
        }

        public static Vector3 mousePosition => _position;
        /// <summary>
        /// Only button 0 is ever pressed in this stub; Unity also reports buttons 1 and 2 for the
        /// right and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && _down;
        public static bool GetMouseButtonDown(int button) => button == 0 && _down && !_wasDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && !_down && _wasDown;
        /// <summary>
        /// Only "Fire1" answers here, and only from the mouse; in Unity the default Fire1 also
        /// follows a key, and other defined buttons work too.
        /// </summary>
        public static bool GetButton(string buttonName) => buttonName == "Fire1" && GetMouseButton(0);
        public static bool GetButtonDown(string buttonName) => buttonName == "Fire1" && GetMouseButtonDown(0);
        public static bool GetButtonUp(string buttonName) => buttonName == "Fire1" && GetMouseButtonUp(0);
        public static bool GetKeyUp(string name) => _keysUp.Contains(name);

        /// <summary>
        /// Unity fills touches from a touchscreen and leaves it empty for a mouse; this stub turns
        /// the pointer into one touch.
        /// </summary>
        public static Touch[] touches
        {
            get
            {
                if (!_down && !_wasDown)
                {
                    return Array.Empty<Touch>();
                }
                TouchPhase phase = !_down ? TouchPhase.Ended : !_wasDown ? TouchPhase.Began
                    : _position == _previous ? TouchPhase.Stationary : TouchPhase.Moved;
                Vector2 delta = phase == TouchPhase.Began ? Vector2.zero : _position - _previous;
                return new[] { new Touch { position = _position, deltaPosition = delta, phase = phase } };
            }
        }

        public static Touch GetTouch(int index) => touches[index];
    }

    public class Camera : Behaviour
    {
        private float? _aspect;

        public static Camera main => EngineHost.AllObjects
            .Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
            .Select(go => go.GetComponent<Camera>())
            .FirstOrDefault(c => c != null && c.enabled);

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;

        public float aspect
        {
            get { return _aspect ?? (float)Screen.width / Screen.height; }
            set { _aspect = value; }
        }

        // The camera looks along +z without rotation; z of the input is the distance from the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            Vector3 cam = transform.position;
            return new Vector3(
                cam.x + (position.x / Screen.width * 2f - 1f) * halfHeight * aspect,
                cam.y + (position.y / Screen.height * 2f - 1f) * halfHeight,
                cam.z + position.z);
        }
    }
}
