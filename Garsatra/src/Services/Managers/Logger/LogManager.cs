/*
 * Central logging. A static constructor builds the log paths under local application data, loads
 * or creates a small JSON settings file that sets the minimum level, and configures a Serilog file
 * sink that writes compact JSON. Callers log messages and exceptions with a Source property pushed
 * into the log context, and exceptions also go to Sentry. Errors from the Windows event log can be
 * merged into the same file. GetEntries reads the file back as JSON by briefly shutting the logger
 * down.
 */
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Sentry;
using Serilog;
using Serilog.Context;
using Serilog.Events;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Garsatra.Services.Managers.Logger
{
    public static class LogManager
    {
        private const string LogFileName = "logs.clef";
        private const string LogSettingsFileName = "settings.json";
        /// <summary>
        /// Both paths are fixed once in the static constructor and share the Logs folder.
        /// </summary>
        private static readonly string LogFilePath;
        private static readonly string LogSettingsPath;
        /// <summary>
        /// Stays Information unless the settings file names another valid level.
        /// </summary>
        private static LogEventLevel _settingsLogLevel = LogEventLevel.Information;
        private const string Comment = "Possible values of loglevel property by asscending of priority: Verbose, Debug, Information, Warning, Error, Fatal.";

        static LogManager()
        {
            var logFolder =  Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AssemblyHelper.GetAppName, "Logs");
            LogFilePath = Path.Combine(logFolder, LogFileName);
            LogSettingsPath = Path.Combine(logFolder, LogSettingsFileName);
            // This must run before SetupLogger, which reads the level loaded here.
            UpdateLoggerFiles();
            SetupLogger();

            // Flushes the async sink at exit so that queued events reach the file.
            AppDomain.CurrentDomain.ProcessExit += delegate
            {
                Serilog.Log.CloseAndFlush();
            };

            // These three handlers use the private overload, so their events carry no Source
            // property.
            LoginManager.OnLoggedIn += (sender, args) => WriteMessageToLog("User logged in");
            LoginManager.OnLoggedOut += (sender, args) => WriteMessageToLog("User logged out");
            LoginManager.OnLoginFailed += (sender, args) => WriteMessageToLog("Login failed");
        }

        #region Setup
        private static void SetupLogger()
        {
            // The async wrapper moves file writes off the caller's thread. FromLogContext is what
            // makes the pushed Source and @t properties appear on events.
            Serilog.Log.Logger = new LoggerConfiguration()
                .WriteTo.Async(a => a.File(new Serilog.Formatting.Compact.CompactJsonFormatter(), LogFilePath, retainedFileCountLimit: 31))
                .Enrich.FromLogContext()
                .MinimumLevel.Is(_settingsLogLevel)
                .CreateLogger();
            
        }

        private static void UpdateLoggerFiles()
        {
            CheckLoggerPath();
            try
            {
                if (File.Exists(LogSettingsPath))
                {
                    using (StreamReader file = File.OpenText(LogSettingsPath))
                    using (JsonTextReader reader = new JsonTextReader(file))
                    {
                        // If the file is not a JSON object, json is null and the resulting
                        // exception is swallowed below, which keeps the default level.
                        var json = JToken.ReadFrom(reader) as JObject;
                        if (json.TryGetValue("loglevel", out var loglevelValue))
                        {
                            // Parsing is case-sensitive and also accepts numbers. If the text
                            // matches nothing, the default level is kept.
                            if (Enum.TryParse(loglevelValue.Value<string>(), out LogEventLevel level))
                                _settingsLogLevel = level;
                        }
                    }
                }
                else
                {
                    // With no settings file, one is written with the explanatory comment and the
                    // current level, so it can be edited before the next start.
                    var settings = new JsonSerializerSettings();
                    settings.Converters.Add(new StringEnumConverter());
                    settings.Formatting = Formatting.Indented;
                    var json = JsonConvert.SerializeObject(new JObject(
                        new JProperty("_comment", Comment),
                        new JProperty("loglevel", _settingsLogLevel)),
                        settings);

                    File.WriteAllText(LogSettingsPath, json);
                }
            }
            catch
            {
                // ignored
            }
        }

        public static void SentryInit()
        {
            var sentry = SentrySdk.Init(o =>
            {
                o.Dsn = "https://<sentry-public-key>@sentry.example/0";
                o.Release = AssemblyHelper.InformationalVersion;
                o.Environment = "release";
                o.StackTraceMode = StackTraceMode.Original;
            });

            AppDomain.CurrentDomain.ProcessExit += (sender, args) =>
            {
                // Disposing at exit flushes queued Sentry events.
                sentry.Dispose();
            };
        }
        private static void CheckLoggerPath()
        {
            try
            {
                if (!Directory.Exists(LogFilePath))
                {
                    var dirName = Path.GetDirectoryName(LogFilePath);
                    Directory.CreateDirectory(dirName ?? string.Empty);
                }

            }
            catch (Exception ex)
            {
                // File logging may not be available yet, so the failure goes to the Windows event
                // log under the app name with event ID 1100.
                EventLog.WriteEntry(AssemblyHelper.GetAppName, $"{ex}", EventLogEntryType.Error, 1100);
            }
        }
        #endregion

        #region Write to log

        private static void WriteMessageToLog(string message, LogEventLevel eventLevel = LogEventLevel.Information)
        {
            Serilog.Log.Write(eventLevel, message);
        }

        public static void WriteMessageToLog(string className, string methodName, string message, LogEventLevel eventLevel = LogEventLevel.Information)
        {
            // The property is scoped to the using block and applies only to this one event.
            using (LogContext.PushProperty("Source", className + "." + methodName))
            {
                Serilog.Log.Write(eventLevel, message);
            }
        }

        public static void WriteMessageToLog(string source, string message, LogEventLevel eventLevel = LogEventLevel.Information)
        {
            using (LogContext.PushProperty("Source", source))
            {
                Serilog.Log.Write(eventLevel, message);
            }
        }

        public static void WriteExceptionToLog(string typeName, string methodName, Exception exception, string info = "")
        {
            SentrySdk.CaptureException(exception);
            WriteExceptionToLog(typeName + "." + methodName, exception, info);
        }

        public static void WriteExceptionToLog(Exception exception, string info = "")
        {
            SentrySdk.CaptureException(exception);
            // Frame 1 is the caller of this method, so a call from AutoSaveFile.SaveFile is logged
            // with the source "AutoSaveFile.SaveFile".
            var frame = (new StackFrame(1));
            var typeName = frame.GetMethod()?.DeclaringType?.Name ?? string.Empty;
            var methodName = frame.GetMethod()?.Name ?? string.Empty;
            WriteExceptionToLog(typeName + "." + methodName, exception, info);
        }

        public static void WriteExceptionToLog(string source, Exception exception, string info = "")
        {
            // An empty info falls back to the exception message as the log text.
            if (info == string.Empty)
            {
                info = exception.Message;
            }
            using (LogContext.PushProperty("Source", source))
            {
                Serilog.Log.Write(LogEventLevel.Error, exception, info);
            }
            SentrySdk.CaptureException(exception);
        }
        #endregion

        public static async Task GetLatestFatalErrors()
        {
            // Runs the event log scan on a separate task so the awaiting caller is not blocked.
            await Task.Factory.StartNew(() =>
            {
                var log = EventLog.GetEventLogs().FirstOrDefault(r => r.Log == "Application");
                // Picks errors from the Application log that come from this app, have instance ID
                // 1000 and are no older than the last merge, compared in UTC.
                var entries = log?.Entries.Cast<EventLogEntry>().Where(r =>
                     r.TimeGenerated.ToUniversalTime() >= Settings.Default.EventlogMergingDate &&
                     r.Source == AssemblyHelper.GetAppName &&
                     r.EntryType == EventLogEntryType.Error &&
                     r.InstanceId == 1000
                    );

                if (entries != null)
                {
                    foreach (var entry in entries)
                    {
                        // Each entry is written as Fatal with its own time as @t and with Source
                        // "Eventlog". Its replacement strings are joined with line breaks.
                        using (LogContext.PushProperty("@t", entry.TimeGenerated.ToString(CultureInfo.InvariantCulture)))
                        using (LogContext.PushProperty("Source", "Eventlog"))
                        {
                            Serilog.Log.Fatal(string.Join(Environment.NewLine, entry.ReplacementStrings));
                        }
                    }
                }

                // The date is stored even when no log was found, so the next run looks only at
                // newer entries.
                Settings.Default.EventlogMergingDate = DateTime.UtcNow;
                Settings.Default.Save();
            });
        }

        public static string GetVideoLogfilePath()
        {
            // Uses the same Logs folder as LogFilePath and only builds the path.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AssemblyHelper.GetAppName, "Logs", "VideoLog.txt");
        }

        public static JArray GetEntries()
        {
            // Closing flushes queued events and releases the file before it is read. Events logged
            // before SetupLogger runs again are not recorded.
            Serilog.Log.CloseAndFlush();
            var jsonSerialized = new JArray();
            try
            {
                using (var stream = File.Open(LogFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var textReader = new StreamReader(stream))
                {
                    while (!textReader.EndOfStream)
                    {
                        var line = textReader.ReadLine();
                        if (line != null)
                        {
                            // Each line is one JSON event. A malformed line or a missing file
                            // throws, and the error reaches the caller after finally has restored
                            // the logger.
                            var item = JsonConvert.DeserializeObject(line);
                            jsonSerialized.Add(item);
                        }
                    }
                }
            }
            finally
            {
                SetupLogger();
            }
            return jsonSerialized;
        }
    }
}
