// Stand-in for the market-data server, which can't be had here: runs StubServer until killed.
using Stubs;

string Argument(string name, string fallback = null)
{
	int index = Array.IndexOf(args, "--" + name);
	return index >= 0 && index + 1 < args.Length ? args[index + 1] : fallback;
}

var server = new StubServer(Argument("data", "stubs/market.csv"), Argument("key", "KEY"), Argument("id"));
Console.WriteLine("listening on 127.0.0.1:" + server.Start(int.Parse(Argument("port", "7050"))));
Thread.Sleep(-1);
