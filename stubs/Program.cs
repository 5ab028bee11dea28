// Stand-in for the market-data server, which can't be had here: runs StubServer until killed.
using Stubs;
string A(string n, string d = null) { int i = Array.IndexOf(args, "--" + n); return i >= 0 && i + 1 < args.Length ? args[i + 1] : d; }
var s = new StubServer(A("data", "stubs/market.csv"), A("key", "KEY"), A("id"));
Console.WriteLine("listening on 127.0.0.1:" + s.Start(int.Parse(A("port", "7050"))));
Thread.Sleep(-1);
