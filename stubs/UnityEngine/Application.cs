// Stand-in for Unity's engine (UnityEngine): application and screen facts, set by the host.
namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, LinuxPlayer, Android, IPhonePlayer, OSXEditor }
    public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }
    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string version { get; set; } = "1.0.0";
        public static string persistentDataPath { get; set; } = System.IO.Path.GetTempPath();
        public static int targetFrameRate { get; set; } = 30;
        public static ApplicationInstallMode installMode { get; set; } = ApplicationInstallMode.DeveloperBuild;

        public static void Quit() { }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 320;
        public static int sleepTimeout { get; set; }
    }
}
