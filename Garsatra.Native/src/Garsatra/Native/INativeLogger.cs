namespace Garsatra.Native
{
    /// <summary>Receives the native layer's log lines.</summary>
    public interface INativeLogger
    {
        void Log(NativeLogLevel level, string message);
    }

    public enum NativeLogLevel
    {
        Debug,
        Info,
        Warning,
        Error
    }
}
