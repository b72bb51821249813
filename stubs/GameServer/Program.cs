// Stand-in for the game's ranking / invite / daily-reward server: starts GameServer.Server on
// 127.0.0.1:<port> (0 or none = a free port) and runs until killed.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = (args.Length > 0) ? int.Parse(args[0]) : 0;
			Server server = new Server();
			port = server.Start(port);
			Console.WriteLine("GameServer listening on http://127.0.0.1:{0}/ (rank/update, rank/show, invite/update)", port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
