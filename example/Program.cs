using System;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using miveLia;

// Usage: dotnet run --project example -- HOST PORT KEY EXCHANGE INSTRUMENT
var host = args.Length > 0 ? args[0] : "127.0.0.1";
var port = args.Length > 1 ? int.Parse(args[1]) : 7050;
var key = args.Length > 2 ? args[2] : "KEY";
var exchange = args.Length > 3 ? args[3] : "NSE";
var instrument = args.Length > 4 ? args[4] : "SBIN";

var wrapper = new ClientWrapper();
wrapper.Connect(DispatchProxy.Create<ICallbackService, PrintingCallback>(), host, port, false);
wrapper.Authenticate(key);
Thread.Sleep(1000);
wrapper.GetExchanges();
wrapper.GetLastQuote(exchange, instrument);
wrapper.SubscribeRealtime(exchange, instrument);
Thread.Sleep(3000);
wrapper.Disconnect();

/// <summary>
/// Prints each callback's name and arguments as JSON
/// </summary>
public class PrintingCallback : DispatchProxy
{
    protected override object Invoke(MethodInfo targetMethod, object[] args)
    {
        Console.WriteLine(targetMethod.Name + " " + JsonSerializer.Serialize(args));
        return null;
    }
}
