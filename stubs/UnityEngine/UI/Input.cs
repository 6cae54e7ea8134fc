// Stand-in for Unity's UnityEngine.Input/Touch (engine not available headless): a simulated mouse the host
// presses through SimulatePress; no touches. A press is down for the next frame and released on the one after.
using System;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static int pressFrame = int.MinValue;
        static string keyUp;
        static int keyFrame = int.MinValue;

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }

        public static bool GetMouseButtonDown(int button) => button == 0 && Time.frameCount == pressFrame;
        public static bool GetMouseButtonUp(int button) => button == 0 && Time.frameCount == pressFrame + 1;
        public static bool GetKeyUp(string name) => name == keyUp && Time.frameCount == keyFrame;

        /// <summary>Host: the left mouse button goes down at this screen point during the next frame.</summary>
        public static void SimulatePress(Vector3 screenPosition)
        {
            mousePosition = screenPosition;
            pressFrame = Time.frameCount + 1;
        }

        /// <summary>Host: a press on a world object: Physics.Raycast reports that object during the press frame.</summary>
        public static void SimulatePress(GameObject target)
        {
            Physics.simulatedHit = target;
            Camera cam = Camera.main;
            SimulatePress(cam != null ? cam.WorldToScreenPoint(target.transform.position) : target.transform.position);
        }

        /// <summary>Host: a key (Unity's name, e.g. "escape" for the Android back button) is released during the next frame.</summary>
        public static void SimulateKeyUp(string name)
        {
            keyUp = name;
            keyFrame = Time.frameCount + 1;
        }

        internal static bool pressOver => Time.frameCount > pressFrame;
    }
}
