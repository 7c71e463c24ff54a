using System;
using System.IO;

namespace Host
{
    // The start: Host [serverUrl] [dataFolder], then one command a line on standard input.
    public static class Program
    {
        public static void Main(string[] args)
        {
            string server = args.Length > 0 ? args[0] : Boot.ServerUrl;
            string data = Path.GetFullPath(args.Length > 1 ? args[1] : "data");
            Directory.CreateDirectory(data);
            Boot.Start(data, server);
            string line;
            while (!UnityEngine.Application.isQuitting && (line = Console.ReadLine()) != null)
                Console.Write(Commands.Execute(line));
            UnityEngine.Application.Quit();
        }
    }
}
