// Stand-in for the Unity player (the host program): sets up the screen, platform and settings, builds scene 0 and
// plays the game frame by frame, reading the player's commands (see Driver) from a script file or standard input.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string script = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                switch (args[i])
                {
                    case "--server": Environment.SetEnvironmentVariable("APP_SERVER", value); break;
                    case "--data": Environment.SetEnvironmentVariable("APP_DATA", value); break;
                    case "--platform":
                        Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), value);
                        SystemInfo.supportsGyroscope = Application.isMobilePlatform;  // a phone has one
                        break;
                    case "--script": script = value; break;
                    case "--screen":
                        string[] size = value.Split('x');
                        Screen.width = int.Parse(size[0]);
                        Screen.height = int.Parse(size[1]);
                        break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }
            var driver = new Driver(Console.Out);
            driver.Start();
            using (TextReader input = script == null ? Console.In : new StreamReader(script))
            {
                return driver.Run(input);
            }
        }
    }
}
