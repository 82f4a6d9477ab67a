// Stand-in for UnityEngine's Time (simulated: 1/60 s of unscaled time a frame), Input (state set by the host
// through Stubs.Engine), KeyCode, Cursor and Screen.
using Stubs;

namespace UnityEngine
{
    public class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => Engine.InFixedUpdate ? fixedDeltaTime : Engine.DeltaTime;
        public static float unscaledDeltaTime => Engine.UnscaledDeltaTime;
        public static float time => (float)(Engine.InFixedUpdate ? Engine.FixedNow : Engine.ScaledNow);
        public static float realtimeSinceStartup => (float)Engine.RealtimeInFrame;
    }

    public class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
        public static bool GetMouseButtonDown(int button) => Engine.mouseDown[button];
        public static bool GetMouseButton(int button) => Engine.MouseHeld(button);
        public static bool GetMouseButtonUp(int button) => Engine.mouseUp[button];

        public static bool anyKeyDown => Engine.down.Count > 0 || Engine.mouseDown[0] || Engine.mouseDown[1] || Engine.mouseDown[2];

        public static Vector3 mousePosition => Engine.MousePosition;

        // Pointer motion this frame, scaled as Unity's default mouse sensitivity does.
        public static float GetAxis(string axisName) =>
            axisName == "Mouse X" ? Engine.MouseDelta.x * 0.1f : axisName == "Mouse Y" ? Engine.MouseDelta.y * 0.1f : 0;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
    }

    public enum CursorLockMode { None, Locked, Confined }

    public class Cursor
    {
        static CursorLockMode mode;

        // A change prints a line, where a real window would confine or free the pointer.
        public static CursorLockMode lockState
        {
            get { return mode; }
            set
            {
                if (value != mode) Engine.Print("cursor: " + value);
                mode = value;
            }
        }
        public static bool visible { get; set; } = true;
    }

    public class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }
}
