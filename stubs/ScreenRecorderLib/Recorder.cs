// Stand-in for ScreenRecorderLib's Recorder: a screen recorder is a device, so nothing is captured; the output file is written empty.
using System;
using System.Collections.Generic;
using System.IO;

namespace ScreenRecorderLib
{
    public class Recorder
    {
        private RecorderOptions _options;
        private string _path;

        private Recorder(RecorderOptions options)
        {
            _options = options;
        }

        public event EventHandler<RecordingCompleteEventArgs> OnRecordingComplete;
        public event EventHandler<RecordingFailedEventArgs> OnRecordingFailed;
        public event EventHandler<RecordingStatusEventArgs> OnStatusChanged;

        public RecorderStatus Status { get; private set; } = RecorderStatus.Idle;

        public static Recorder CreateRecorder(RecorderOptions options)
        {
            return new Recorder(options);
        }

        /// <summary>
        /// No audio device is reachable here, so every list is empty.
        /// </summary>
        public static List<AudioDevice> GetSystemAudioDevices(AudioDeviceSource source)
        {
            return new List<AudioDevice>();
        }

        public void SetOptions(RecorderOptions options)
        {
            _options = options;
        }

        /// <summary>
        /// Writes an MP4 holding a movie with no tracks to the path; a failure is reported through
        /// OnRecordingFailed, as a recording that cannot start.
        /// </summary>
        public void Record(string path)
        {
            try
            {
                File.WriteAllBytes(path, EmptyMp4());
            }
            catch (Exception ex)
            {
                OnRecordingFailed?.Invoke(this, new RecordingFailedEventArgs(ex.Message));
                return;
            }

            _path = path;
            SetStatus(RecorderStatus.Recording);
        }

        public void Pause()
        {
            if (Status == RecorderStatus.Recording)
                SetStatus(RecorderStatus.Paused);
        }

        public void Resume()
        {
            if (Status == RecorderStatus.Paused)
                SetStatus(RecorderStatus.Recording);
        }

        public void Stop()
        {
            if (Status != RecorderStatus.Recording && Status != RecorderStatus.Paused)
                return;

            SetStatus(RecorderStatus.Finishing);
            OnRecordingComplete?.Invoke(this, new RecordingCompleteEventArgs(_path));
            SetStatus(RecorderStatus.Idle);
        }

        private void SetStatus(RecorderStatus status)
        {
            Status = status;
            OnStatusChanged?.Invoke(this, new RecordingStatusEventArgs(status));
        }

        /// <summary>
        /// An 'ftyp' box and a 'moov' box with only its movie header (timescale 1000, duration 0).
        /// </summary>
        private static byte[] EmptyMp4()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            void Int(uint value) => writer.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
            void Tag(string tag) => writer.Write(System.Text.Encoding.ASCII.GetBytes(tag));

            Int(24); Tag("ftyp"); Tag("isom"); Int(0x200); Tag("isom"); Tag("mp41");
            Int(116); Tag("moov");
            Int(108); Tag("mvhd");
            Int(0); Int(0); Int(0); Int(1000); Int(0); Int(0x00010000);
            Int(0x01000000); Int(0); Int(0);
            foreach (var value in new uint[] { 0x10000, 0, 0, 0, 0x10000, 0, 0, 0, 0x40000000 })
                Int(value);
            for (var i = 0; i < 6; i++)
                Int(0);
            Int(1);
            writer.Flush();
            return stream.ToArray();
        }
    }
}
