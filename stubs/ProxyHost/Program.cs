// Stand-in for a Proxy host and gateway, started by hand:
//   dotnet run --project stubs/ProxyHost -- --port 5500 [--user U --password P] [--message TEXT]
//       [--trial-expires yyyy-MM-dd] [--version V] [--name NAME] [--jpeg] [--web-port 8080] [--record NAME] [--untrusted-certificate]
using System;
using System.Net;
using System.Threading;

namespace ProxyHost
{
	static class Program
	{
		static void Main(string[] args)
		{
			string Arg(string name) => Array.IndexOf(args, name) is int i && i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
			var host = new Host(IPAddress.Loopback, int.Parse(Arg("--port") ?? "5500"))
			{
				Username = Arg("--user"),
				Password = Arg("--password"),
				Message = Arg("--message"),
				TrialExpires = Arg("--trial-expires") is string date ? DateTime.Parse(date) : null,
				Version = Arg("--version") ?? "12.5.0",
				Name = Arg("--name") ?? "host1",
				Jpeg = Array.IndexOf(args, "--jpeg") >= 0,
				UntrustedCertificate = Array.IndexOf(args, "--untrusted-certificate") >= 0
			};
			if (Arg("--record") is string recording)
				host.Record(recording, 30);
			host.Start();
			host.StartWebConsole(int.Parse(Arg("--web-port") ?? "8080"));
			Console.WriteLine($"Proxy host {host.Name} on 127.0.0.1:{host.Port}, its Web Console on http://127.0.0.1:{host.WebConsolePort}/");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
