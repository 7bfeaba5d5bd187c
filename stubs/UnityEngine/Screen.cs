// Stand-in for UnityEngine.Screen: a 720x1280 portrait screen that SetResolution changes.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;

        /// <summary>
        /// Unlike Unity, applies at once and ignores fullscreen.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset() => SetResolution(720, 1280, true, 60);
    }
}
