// Starts the stats server stand-in: dotnet run --project stubs/StatsServer [port], 8787 by default.
using System;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8787;
        using (var server = new StatsServer(port))
        {
            Console.WriteLine("Stats server stand-in listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
