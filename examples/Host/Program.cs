using System;

namespace Host
{
    /// <summary>
    /// Starts the game and reads commands from standard input:
    /// click NAME, hover NAME, leave NAME, type NAME TEXT, press ACTION, wait SECONDS, look,
    /// effect ..., quit. "NAME#N" picks the Nth active object of that name.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] p_args)
        {
            int dataIndex = Array.IndexOf(p_args, "--data");
            var game = new Game(dataIndex >= 0 && dataIndex + 1 < p_args.Length ? p_args[dataIndex + 1] : null);
            string line;
            while (!game.HasQuit && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                game.Execute(line);
            }
            return 0;
        }
    }
}
