// Stand-in for ScreenRecorderLib's recording options: plain values the stand-in recorder keeps.
using System;

namespace ScreenRecorderLib
{
    public class RecorderOptions
    {
        public RecorderMode RecorderMode { get; set; }
        public bool IsThrottlingDisabled { get; set; }
        public bool IsHardwareEncodingEnabled { get; set; }
        public bool IsLowLatencyEnabled { get; set; }
        public bool IsMp4FastStartEnabled { get; set; }
        public AudioOptions AudioOptions { get; set; }
        public VideoOptions VideoOptions { get; set; }
        public DisplayOptions DisplayOptions { get; set; }
        public MouseOptions MouseOptions { get; set; }

        /// <summary>
        /// The window to record; IntPtr.Zero records the DisplayOptions area.
        /// </summary>
        public IntPtr WindowHandle { get; set; }
    }

    public class AudioOptions
    {
        public AudioBitrate Bitrate { get; set; }
        public AudioChannels Channels { get; set; }
        public bool IsAudioEnabled { get; set; }
        public bool IsOutputDeviceEnabled { get; set; }
        public bool IsInputDeviceEnabled { get; set; }
        public string AudioOutputDevice { get; set; }
        public string AudioInputDevice { get; set; }
    }

    public class VideoOptions
    {
        public int Bitrate { get; set; }
        public int Framerate { get; set; }
        public int Quality { get; set; }
        public bool IsFixedFramerate { get; set; }
        public H264Profile EncoderProfile { get; set; }
    }

    public class DisplayOptions
    {
        /// <summary>
        /// All four numbers 0 record the whole monitor.
        /// </summary>
        public DisplayOptions(string monitorDeviceName, int left, int top, int width, int height)
        {
            MonitorDeviceName = monitorDeviceName;
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        public string MonitorDeviceName { get; }
        public int Left { get; }
        public int Top { get; }
        public int Width { get; }
        public int Height { get; }
    }

    public class MouseOptions
    {
        public bool IsMouseClicksDetected { get; set; }
        public bool IsMousePointerEnabled { get; set; }
        public string MouseClickDetectionColor { get; set; }
        public string MouseRightClickDetectionColor { get; set; }
        public int MouseClickDetectionRadius { get; set; }
        public int MouseClickDetectionDuration { get; set; }
    }

    /// <summary>
    /// A screen area by its edges, in screen pixels.
    /// </summary>
    public class ScreenRect
    {
        public ScreenRect(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public class AudioDevice
    {
        public AudioDevice(string deviceName, string friendlyName)
        {
            DeviceName = deviceName;
            FriendlyName = friendlyName;
        }

        public string DeviceName { get; }
        public string FriendlyName { get; }
    }

    public enum RecorderMode
    {
        Video
    }

    public enum AudioBitrate
    {
        bitrate_96kbps = 96000
    }

    public enum AudioChannels
    {
        Stereo = 2
    }

    public enum H264Profile
    {
        Main
    }

    public enum AudioDeviceSource
    {
        OutputDevices,
        InputDevices
    }

    public enum RecorderStatus
    {
        Idle,
        Recording,
        Paused,
        Finishing
    }
}
