using System;

namespace Garsatra.Native
{
    /// <summary>
    /// Entry points of the native layer. The native module itself is not in the tree; this keeps what the
    /// app hands in so the stand-in editor and crop overlay can use it.
    /// </summary>
    public static class NativeMain
    {
        public static IntPtr Icon { get; private set; }

        public static INativeLogger Logger { get; private set; }

        public static IFormatIndexRetriever FormatRetriever { get; private set; }

        public static void Init(IntPtr icon)
        {
            Icon = icon;
        }

        public static void SetLogger(INativeLogger logger)
        {
            Logger = logger;
        }

        public static void SetFormatRetriever(IFormatIndexRetriever retriever)
        {
            FormatRetriever = retriever;
        }

        public static void Shutdown()
        {
            Logger = null;
            FormatRetriever = null;
            Icon = IntPtr.Zero;
        }
    }
}
