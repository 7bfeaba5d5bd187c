// Stand-in for UnityEngine.Application and SystemLanguage: a playing build (not the editor); OpenURL is recorded in Engine.OpenedUrls; the language is Engine.SystemLanguage.
namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static SystemLanguage systemLanguage => Engine.SystemLanguage;
        public static int targetFrameRate { get; set; } = -1;
        public static void OpenURL(string url) => Engine.OpenedUrls.Add(url);
    }

    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Spanish = 34, Unknown = 42 }
}
