// The start: does Unity's part for the game's scripts (project context, scenes, frames, input) and reads input lines.
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            var host = new GameHost(Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Environment.CurrentDirectory, ".gamedata"));
            host.Offline = Environment.GetEnvironmentVariable("GAME_BACKEND") == "off";
            host.Start();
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
