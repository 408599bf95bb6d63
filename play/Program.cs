// The start: dotnet run --project play -- [stage number]. Reads commands, one a line, and prints
// what happened after each (see README.md).
using System;
using System.Globalization;

namespace Play
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var host = new Host(Console.Out);
            host.Start(args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 0);
            string line;
            while ((line = Console.ReadLine()) != null && host.Run(line))
            {
            }
            host.Quit();
            return 0;
        }
    }
}
