// Stand-in for Unity's engine (UnityEngine): application and screen facts, set by the host; Quit is recorded for the host to end the run.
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

        /// <summary>Set by Quit: the host ends the run after the input line during which the game asked to quit.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void Quit() => QuitRequested = true;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 320;
        public static int sleepTimeout { get; set; }
    }
}
