// Stand-in for Unity's engine (UnityEngine): application and screen facts, set by the host.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, LinuxPlayer, Android, IPhonePlayer, OSXEditor }
    public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }
    public enum SystemLanguage { English, German, French, Spanish, Italian, Portuguese, Russian, Turkish, Unknown }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => false;
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "game";
        public static string persistentDataPath { get; set; } = System.IO.Path.GetTempPath();
        public static string dataPath => AppContext.BaseDirectory;
        public static int targetFrameRate { get; set; } = 30;
        public static ApplicationInstallMode installMode { get; set; } = ApplicationInstallMode.DeveloperBuild;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool runInBackground { get; set; }
        public static bool IsQuitting { get; private set; }
        public static event Action quitting;

        public static void Quit()
        {
            IsQuitting = true;
            quitting?.Invoke();
        }

        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 320;
        public static int sleepTimeout { get; set; }
    }
}
