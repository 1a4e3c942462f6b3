// Console entry of the game's server stand-in (HTTP, match server, room server).
// Usage: GameServer [httpPort matchPort roomPort]   defaults 5080 5015 5016, host GAME_SERVER_HOST
// or 127.0.0.1. Runs until the process is stopped (Ctrl+C).
using System;
using System.Threading;
using BerryServer.Lib.Utils;

int[] ports = args.Length == 3 ? Array.ConvertAll(args, int.Parse) : new int[] { 5080, 5015, 5016 };
new GameServer.Server(ports[0], ports[1], ports[2]).Start();
Console.WriteLine("game server stand-in on " + IPUtils.Host + ": http " + ports[0] + ", match " + ports[1] + ", room " + ports[2]);
Thread.Sleep(Timeout.Infinite);
