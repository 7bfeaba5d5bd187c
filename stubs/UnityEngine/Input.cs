// Stand-in for UnityEngine.Input and KeyCode, driven by Engine.PressKey (down for the next frame) and Engine.SetMouse.
namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.s_KeysDown.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && Engine.s_MouseButton0;
        public static Vector3 mousePosition => Engine.s_MousePosition;
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Comma = 44, Period = 46 }
}
