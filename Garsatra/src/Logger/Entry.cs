/*
 * Defines the log record types that LogManager keeps in memory and saves as XML: a shared base
 * with time, source and message, plus plain messages, caught exceptions and fatal records rebuilt
 * from event log entries. XmlSerializer uses the parameterless constructors when reading entries
 * back, while the other constructors stamp the time and fill the fields.
 */
using System;
using System.Xml.Serialization;
using Garsatra.Helpers;
using Garsatra.Properties;

namespace Garsatra.Logger {
    [Serializable]
    public abstract class LogEntry {
        [XmlAttribute("time")]
        public DateTime Datetime { get; set; }

        [XmlAttribute("source")]
        public string Source { get; set; }

        [XmlElement("message")]
        public string Message { get; set; }
    }

    [Serializable]
    public class MessageEntry : LogEntry {
        public MessageEntry() { }

        public MessageEntry(string source, string message) {
            Datetime = DateTime.UtcNow;
            Source = source;
            Message = message;
        }

        public override string ToString() {
            return $"{Datetime} {Source}{Environment.NewLine}{Message}";
        }
    }

    [Serializable]
    public class ExceptionEntry : LogEntry {
        [XmlAttribute("description")]
        public string Description { get; set; }

        public ExceptionEntry() { }

        public ExceptionEntry(string source, Exception exception, string additionalInfo = "") {
            Datetime = DateTime.UtcNow;
            Source = source;
            Description = $"{exception.GetType()}: {exception.Message}";
            // With no extra info the message is just the stack trace, or empty for an exception
            // that was never thrown; otherwise the info and the trace are joined by CRLF, so
            // "retry 2" becomes "retry 2\r\n   at ...".
            Message = string.IsNullOrEmpty(additionalInfo) ? exception.StackTrace ?? "" : additionalInfo + "\r\n" + exception.StackTrace;
        }

        /// <summary>
        /// Shows the type-and-message description rather than the stack trace kept in Message.
        /// </summary>
        public override string ToString() {
            return $"{Datetime} {Source}{Environment.NewLine}{Description}";
        }
    }

    [Serializable]
    public class FatalEntry : LogEntry {
        public FatalEntry() { }

        /// <summary>
        /// Takes the time from the caller unchanged, unlike the other entries, and always uses the
        /// app name as source.
        /// </summary>
        public FatalEntry(DateTime time, string stackTraces) {
            Datetime = time;
            Source = AssemblyHelper.GetAppName;
            Message = stackTraces;
        }

        public override string ToString() {
            return $"{Datetime} {Source}{Environment.NewLine}{Message}";
        }
    }
}
