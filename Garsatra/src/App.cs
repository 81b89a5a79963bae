using System;
using System.Windows;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Storages.Garsatra;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Velopack;

namespace Garsatra
{
	/// <summary>The tray program's start: Velopack's hook, then a window-less Application that runs GarsatraRun.</summary>
	public class App : Application
	{
		[STAThread]
		public static void Main(string[] args)
		{
			VelopackApp.Build().Run();

			// The backend addresses (LaunchConfig) come from appsettings.json beside the program or from environment
			// variables such as LaunchConfig__ApiDomain; what neither sets keeps GarsatraConstants' defaults.
			HostHelper.Host = Host.CreateDefaultBuilder()
			                      .UseContentRoot(AppContext.BaseDirectory)
			                      .ConfigureServices((context, services) =>
				                      services.AddSingleton(context.Configuration.GetSection(nameof(LaunchConfig)).Get<LaunchConfig>() ?? new LaunchConfig()))
			                      .Build();

			var parameters = CommandLineArguments.Parse(args);
			var app = new App { ShutdownMode = ShutdownMode.OnExplicitShutdown };
			app.Startup += async (sender, e) => await new GarsatraRun().Run(parameters);
			app.Run();
		}
	}
}
