using System;
using System.IO;
using System.Runtime.Loader;
using Garsatra.Services.Managers.Logger;
using Serilog.Events;
using Xunit;

namespace Garsatra.Tests.Foundation
{
	public class LogLevelTests
	{
		/// <summary>
		/// LogManager reads its settings file once, in its static constructor, so the app is loaded
		/// a second time to run that read afresh.
		/// </summary>
		[Fact]
		public void ALogLevelThatNamesNoLevelKeepsTheDefault()
		{
			var settings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Garsatra", "Logs", "settings.json");
			Directory.CreateDirectory(Path.GetDirectoryName(settings));
			var before = File.Exists(settings) ? File.ReadAllText(settings) : null;
			var logger = Serilog.Log.Logger;
			File.WriteAllText(settings, "{\"loglevel\":\"Loud\"}");
			try
			{
				var app = new AssemblyLoadContext("log level", isCollectible: true).LoadFromAssemblyPath(typeof(LogManager).Assembly.Location);
				app.GetType(typeof(LogManager).FullName)
					.GetMethod(nameof(LogManager.WriteMessageToLog), new[] { typeof(string), typeof(string), typeof(LogEventLevel) })
					.Invoke(null, new object[] { "LogLevelTests", "read", LogEventLevel.Information });

				Assert.True(Serilog.Log.IsEnabled(LogEventLevel.Information));
				Assert.False(Serilog.Log.IsEnabled(LogEventLevel.Debug));
			}
			finally
			{
				Serilog.Log.Logger = logger;
				if (before == null)
					File.Delete(settings);
				else
					File.WriteAllText(settings, before);
			}
		}
	}
}
