// The start: plays Unity's part for the game's scripts. Starts the stand-in game server on loopback, builds
// LoginScene, then runs frames and takes commands from standard input (or from the file named as the argument).
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (var stage = new Stage(Console.Out))
            {
                TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
                stage.Boot();
                string line;
                while (!stage.quit && (line = input.ReadLine()) != null)
                {
                    try { stage.Command(line); }
                    catch (Exception e) { Console.WriteLine("! " + e.Message); }
                }
            }
            return 0;
        }
    }
}
