// Stand-in for the game's play server and users API (see GameServerApp.cs). Start:
//   dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:5080 [--iapStatus 0] [--expired 1.7] ...
using var server = GameServerApp.Start(null, args);
Console.WriteLine("[server] game server stand-in listening on " + server.Url);
server.WaitForShutdown();
