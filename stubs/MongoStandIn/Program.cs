// Stand-in for a MongoDB server (own code, in-memory), used because no MongoDB server can be had here.
// Usage: dotnet run --project stubs/MongoStandIn -- [port]   (default 27017; runs until Ctrl+C / SIGTERM)
using System.Runtime.InteropServices;

namespace MongoStandIn;

internal static class Program
{
    private static int Main(string[] args)
    {
        int port = 27017;
        if (args.Length > 0 && (!int.TryParse(args[0], out port) || port < 0 || port > 65535))
        {
            Console.Error.WriteLine("usage: MongoStandIn [port]");
            return 2;
        }

        using var stop = new ManualResetEventSlim();
        using var server = new MongoStandInServer(port);
        using var onInt = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.Set(); });
        using var onTerm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); });
        Console.WriteLine($"MongoDB stand-in listening on 127.0.0.1:{server.Port}");
        stop.Wait();
        return 0;
    }
}
