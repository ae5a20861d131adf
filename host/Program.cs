// The start: does Unity's part for the game's scripts (project context, scenes, frames, input) and reads input lines.
using System;
using System.IO;
using System.Linq;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // "--scene NAME" opens that scene in place of the boot scene.
            var scene = Array.IndexOf(args, "--scene") is int at && at >= 0 && at + 1 < args.Length ? args[at + 1] : GameHost.FirstScene;
            var files = args.Where((a, i) => a != "--scene" && (i == 0 || args[i - 1] != "--scene")).ToArray();
            var input = files.Length > 0 ? new StreamReader(files[0]) : Console.In;
            var host = new GameHost(Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Environment.CurrentDirectory, ".gamedata"));
            host.Offline = Environment.GetEnvironmentVariable("GAME_BACKEND") == "off";
            host.Start(scene);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                try
                {
                    if (!host.Execute(line)) break;
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
            }
            return 0;
        }
    }
}
