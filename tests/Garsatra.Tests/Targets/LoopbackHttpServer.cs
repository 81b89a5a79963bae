using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Garsatra.Tests.Targets
{
	/// <summary>
	/// An HttpListener on a free loopback port that answers every request with the given handler.
	/// </summary>
	public sealed class LoopbackHttpServer : IDisposable
	{
		private readonly HttpListener _listener = new HttpListener();

		public LoopbackHttpServer(Action<HttpListenerContext> handle, AuthenticationSchemes schemes = AuthenticationSchemes.Anonymous)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			_listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
			_listener.AuthenticationSchemes = schemes;
			_listener.Start();
			Task.Run(async () =>
			{
				while (_listener.IsListening)
				{
					var context = await _listener.GetContextAsync();
					try
					{
						handle(context);
					}
					catch (Exception ex)
					{
						context.Response.StatusCode = 500;
						Console.WriteLine(ex);
					}
					context.Response.Close();
				}
			});
		}

		public int Port { get; }

		public void Dispose() => _listener.Close();
	}
}
