using Garsatra.Native;
using Serilog.Events;

namespace Garsatra.Services.Managers.Logger
{
	/// <summary>
	/// Writes the native layer's log lines to the application's log.
	/// </summary>
	public class GarsatraNativeLogger : INativeLogger
	{
		public void Log(NativeLogLevel level, string message)
		{
			LogEventLevel eventLevel;
			switch (level)
			{
				case NativeLogLevel.Debug:
					eventLevel = LogEventLevel.Debug;
					break;
				case NativeLogLevel.Warning:
					eventLevel = LogEventLevel.Warning;
					break;
				case NativeLogLevel.Error:
					eventLevel = LogEventLevel.Error;
					break;
				default:
					eventLevel = LogEventLevel.Information;
					break;
			}

			LogManager.WriteMessageToLog("Native", message, eventLevel);
		}
	}
}
