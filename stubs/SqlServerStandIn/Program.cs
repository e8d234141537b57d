// Stand-in for SQL Server for this project's local runs/tests: a TDS server over SQLite (one file per database).
// Usage: dotnet stubs/SqlServerStandIn/bin/Release/net10.0/SqlServerStandIn.dll <port> <data folder> [--log]
// (--log, or SQLSTANDIN_LOG=1, prints every SQL text received and the SQLite SQL it became.)
using System.Net;
using System.Net.Sockets;
using SqlServerStandIn;

if (args.Length < 2)
{
	Console.Error.WriteLine("usage: SqlServerStandIn <port> <data folder> [--log]");
	return 2;
}
var server = new Server(args[1], args.Contains("--log") || Environment.GetEnvironmentVariable("SQLSTANDIN_LOG") == "1");
var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{args[0]}, data in {server.Folder}");
while (true)
{
	var socket = listener.AcceptSocket();
	socket.NoDelay = true;
	new Thread(new TdsConnection(socket, server).Run) { IsBackground = true }.Start();
}
