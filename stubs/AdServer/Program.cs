// Stand-in for the ad server, not the real one: `dotnet run --project stubs/AdServer -- PORT`
// serves adaccess.php, adshow.php and adclick.php on http://127.0.0.1:PORT/ from inventory.json.
using System;
using System.Threading;

using var server = new AdServer.Server(int.Parse(args[0]));
server.Start();
Console.WriteLine("ad server stand-in listening on {0}", server.Host);
Thread.Sleep(Timeout.Infinite);
