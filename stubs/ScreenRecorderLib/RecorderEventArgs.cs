// Stand-in for ScreenRecorderLib's recorder event arguments.
using System;

namespace ScreenRecorderLib
{
    public class RecordingCompleteEventArgs : EventArgs
    {
        public RecordingCompleteEventArgs(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }
    }

    public class RecordingFailedEventArgs : EventArgs
    {
        public RecordingFailedEventArgs(string error)
        {
            Error = error;
        }

        public string Error { get; }
    }

    public class RecordingStatusEventArgs : EventArgs
    {
        public RecordingStatusEventArgs(RecorderStatus status)
        {
            Status = status;
        }

        public RecorderStatus Status { get; }
    }
}
