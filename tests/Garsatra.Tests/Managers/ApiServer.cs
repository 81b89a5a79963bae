using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Storages.Garsatra;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace Garsatra.Tests.Managers
{
	/// <summary>
	/// Tests that point the program's Garsatra API address at a loopback server run one at a time.
	/// </summary>
	[CollectionDefinition(Name)]
	public class GarsatraApiCollection
	{
		public const string Name = "GarsatraApi";
	}

	/// <summary>
	/// A loopback HttpListener answering as the Garsatra server would: the JSON set for a path, "{}"
	/// otherwise. It becomes the program's API (and data hub) address through LaunchConfig.
	/// </summary>
	internal sealed class ApiServer : IDisposable
	{
		private readonly HttpListener _listener = new HttpListener();

		public Dictionary<string, string> Answers { get; } = new Dictionary<string, string>();

		public List<KeyValuePair<string, string>> Requests { get; } = new List<KeyValuePair<string, string>>();

		public ApiServer()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
			probe.Stop();

			_listener.Prefixes.Add(address + "/");
			_listener.Start();
			Task.Run(Serve);
			PointLaunchConfigAt(address);
		}

		/// <summary>Makes the address the program's API, site and data hub address.</summary>
		internal static void PointLaunchConfigAt(string address)
		{
			var config = HostHelper.Host?.Services.GetService(typeof(LaunchConfig)) as LaunchConfig;
			if (config == null)
			{
				config = new LaunchConfig();
				HostHelper.Host = new TestHost(config);
			}
			config.ApiDomain = address;
			config.BaseDomain = address;
			config.DataHubUrl = address + "/datahub";
		}

		private async Task Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = await _listener.GetContextAsync();
				}
				catch
				{
					return;
				}

				var path = context.Request.Url.AbsolutePath;
				using (var reader = new StreamReader(context.Request.InputStream))
				{
					var body = reader.ReadToEnd();
					lock (Requests)
						Requests.Add(new KeyValuePair<string, string>(path, body));
				}

				var bytes = Encoding.UTF8.GetBytes(Answers.TryGetValue(path, out var answer) ? answer : "{}");
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			_listener.Close();
		}

		private sealed class TestHost : IHost, IServiceProvider
		{
			private readonly LaunchConfig _config;

			public TestHost(LaunchConfig config)
			{
				_config = config;
			}

			public IServiceProvider Services => this;

			public object GetService(Type serviceType) => serviceType == typeof(LaunchConfig) ? _config : null;

			public Task StartAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

			public Task StopAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

			public void Dispose()
			{
			}
		}
	}
}
