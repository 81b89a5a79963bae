/*
 * Keeps a process-wide in-memory journal of log entries, loaded from and saved to an XML file
 * under the user's local application data folder. Messages are only appended in memory and raise
 * NewEntry, while exceptions are also sent to Sentry, appended, written to disk and announced.
 * Access to the list goes through one lock, and the list is trimmed to a configured maximum before
 * each save. Errors for display combine stored exception entries with recent fatal records read
 * back from the Windows Application event log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Garsatra.Properties;
using SharpRaven;
using SharpRaven.Data;
using GarsatraHelpers = Garsatra.Helpers;

namespace Garsatra.Logger {
    /// <summary>
    /// Root type of the journal file; the XmlInclude attributes let the serializer handle the
    /// listed derived types stored in this base-typed list.
    /// </summary>
    [Serializable]
    [XmlRoot("LogEntryCollection")]
    [XmlInclude(typeof(ExceptionEntry))]
    [XmlInclude(typeof(MessageEntry))]
    public class LogEntryCollection : List<LogEntry> { }

    public static class LogManager {
        /// <summary>
        /// Static field initializers, including Lock and LogSerializer, run before this body, so
        /// loading can use them. A missing file, a file the serializer cannot read, or any load
        /// error each end with an empty list that is written out at once, replacing the old file.
        /// </summary>
        static LogManager() {
            LogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), GarsatraHelpers.AssemblyHelper.GetAppName, "Logs", LogFileName);
            if (File.Exists(LogFilePath)) {
                try {
                    Logs = GetCollection();
                    if (Logs != null) {
                        return;
                    }
                    Logs = new LogEntryCollection();
                    UpdateLogFile();
                } catch {
                    Logs = new LogEntryCollection();
                    UpdateLogFile();
                }
            } else {
                Logs = new LogEntryCollection();
                UpdateLogFile();
            }
        }

        /// <summary>
        /// Trims old entries, makes sure the Logs folder exists and rewrites the whole file.
        /// Failures are not thrown but reported to the Windows event log under the app name with
        /// event id 1100.
        /// </summary>
        public static void UpdateLogFile() {
            try {
                RemoveOldEntries();
                Directory.CreateDirectory(Path.GetDirectoryName(LogFilePath));
                using (var writer = new XmlTextWriter(LogFilePath, null)) {
                    // Monitor locks are reentrant, so this also works when called from
                    // WriteExceptionToLog, which already holds Lock.
                    lock (Lock) {
                        LogSerializer.Serialize(writer, Logs);
                    }
                    writer.Close();
                }
            } catch (Exception e) {
                EventLog.WriteEntry(GarsatraHelpers.AssemblyHelper.GetAppName, e.ToString(), EventLogEntryType.Error, 1100);
            }
        }

        public static event Action<LogEntry> NewEntry;

        /// <summary>
        /// Called while Lock is held, so handlers run under the lock; an exception from a handler
        /// lands in the caller's empty catch after the entry has been added.
        /// </summary>
        private static void RaiseNewEntry(LogEntry parEntry) {
            if (NewEntry != null) {
                NewEntry(parEntry);
            }
        }

        private static LogEntryCollection GetCollection() {
            using (var reader = XmlReader.Create(LogFilePath)) {
                // CanDeserialize checks the root element; a file with another root yields null,
                // and the constructor then starts a fresh list.
                if (LogSerializer.CanDeserialize(reader)) {
                    var result = (LogEntryCollection) LogSerializer.Deserialize(reader);
                    reader.Close();
                    return result;
                }
                reader.Close();
                return null;
            }
        }

        private static void RemoveOldEntries() {
            lock (Lock) {
                // Drops the oldest entries from the front of the list; with a limit of 500 and 503
                // entries, diff is 3 and indexes 0 to 2 are removed.
                if (Logs.Count > Settings.Default.MaxLoggerEntries) {
                    var diff = Logs.Count - Settings.Default.MaxLoggerEntries;
                    Logs.RemoveRange(0, diff);
                }
            }
        }

        public static void WriteMessageToLog(string className, string methodName, string message) {
            WriteMessageToLog(className + "." + methodName, message);
        }

        /// <summary>
        /// Adds the entry only in memory; it reaches disk on the next UpdateLogFile call, such as
        /// the one made when an exception is logged.
        /// </summary>
        public static void WriteMessageToLog(string source, string message) {
            var entry = new MessageEntry(source, message);
            lock (Lock) {
                try {
                    Logs.Add(entry);
                    RaiseNewEntry(entry);
                } catch {
                }
            }
        }

        public static void WriteExceptionToLog(string typeName, string methodName, Exception exception, string info = "") {
            WriteExceptionToLog(typeName + "." + methodName, exception, info);
        }

        public static void WriteExceptionToLog(Exception exception, string info = "") {
            // Frame 1 is the method that called this overload, giving a source such as
            // "Worker.Run"; with no declaring type the source starts with the dot.
            var calledMethod = new StackFrame(1).GetMethod();
            WriteExceptionToLog(calledMethod?.DeclaringType?.Name + "." + (calledMethod?.Name ?? string.Empty), exception, info);
        }

        /// <summary>
        /// Reports the exception to Sentry with the informational version as release and the
        /// configured email as a tag when set, then stores an ExceptionEntry and saves the file
        /// before notifying listeners. Errors while storing, saving or notifying are swallowed.
        /// </summary>
        public static void WriteExceptionToLog(string source, Exception exception, string info = "") {
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            var versionString = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;

            var sentryEvent = new SentryEvent(exception);
            if (!string.IsNullOrWhiteSpace(Properties.Garsatra.Default.Email)) {
                sentryEvent.Tags.Add("useremail", Properties.Garsatra.Default.Email);
            }
            var ravenClient = new RavenClient(@"https://YOUR_SENTRY_KEY@errors.example/5") {
                Release = versionString
            };
            ravenClient.Capture(sentryEvent);

            var entry = new ExceptionEntry(source, exception, info);
            lock (Lock) {
                try {
                    Logs.Add(entry);
                    UpdateLogFile();
                    RaiseNewEntry(entry);
                } catch {
                }
            }
        }

        public static List<T> GetEntries<T>() where T : LogEntry {
            lock (Lock) {
                // Returns a new list built under the lock, so callers can iterate it while other
                // threads keep logging.
                return (from LogEntry r in Logs
                        where r is T
                        select r).Cast<T>().ToList();
            }
        }

        /// <summary>
        /// Merges stored exception entries with fatal records from the last seven days, ordered
        /// oldest first by Datetime.
        /// </summary>
        public static async Task<List<LogEntry>> GetErrors() {
            var errors = new List<LogEntry>();
            var exceptions = GetEntries<ExceptionEntry>();
            errors.AddRange(exceptions);
            var fatals = await GetLatestFatalErrors();
            errors.AddRange(fatals);

            errors = new List<LogEntry>(from r in errors
                                        orderby r.Datetime
                                        select r);
            return errors;
        }

        public static async Task<List<FatalEntry>> GetLatestFatalErrors(double days = 7)
        {
            // Runs the event log scan on a task-pool thread rather than on the caller's.
            return await Task.Factory.StartNew(() =>
            {
                var logs = EventLog.GetEventLogs().FirstOrDefault(r => r.Log == "Application");
                // Keeps only Error records from this app's source within the given number of days
                // whose InstanceId is 1000, which leaves out the 1100 records UpdateLogFile
                // writes.
                var entries = logs?.Entries.Cast<EventLogEntry>()
                    .Where(r => r.TimeGenerated >= DateTime.UtcNow.AddDays(-days) && r.Source == GarsatraHelpers.AssemblyHelper.GetAppName && r.EntryType == EventLogEntryType.Error && r.InstanceId == 1000);
                // Each record's replacement strings, joined by newlines, become the message; the
                // result is null when no Application log is found.
                return entries?.Select(r => new FatalEntry(r.TimeGenerated, string.Join(Environment.NewLine, r.ReplacementStrings))).ToList();
            });
        }

        #region Private

        private const string LogFileName = "journal.xml";
        private static readonly object Lock = new object();
        /// <summary>
        /// Set once in the static constructor from LocalApplicationData, the app name, a Logs
        /// folder and LogFileName.
        /// </summary>
        private static readonly string LogFilePath;
        private static readonly LogEntryCollection Logs;
        private static readonly XmlSerializer LogSerializer = new XmlSerializer(typeof(LogEntryCollection));

        #endregion
    }
}
