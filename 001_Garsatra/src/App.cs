using System;
using System.Windows;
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

			var parameters = CommandLineArguments.Parse(args);
			var app = new App { ShutdownMode = ShutdownMode.OnExplicitShutdown };
			app.Startup += async (sender, e) => await new GarsatraRun().Run(parameters);
			app.Run();
		}
	}
}
