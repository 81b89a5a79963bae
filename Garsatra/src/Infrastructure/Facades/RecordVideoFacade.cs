using System;
using Garsatra.Properties;
using ScreenRecorderLib;

namespace Garsatra.Infrastructure.Facades
{
	/// <summary>
	/// One screen recording over ScreenRecorderLib: start, pause or resume, stop, and the file it
	/// finished.
	/// </summary>
	public class RecordVideoFacade
	{
		private Recorder _recorder;

		/// <summary>
		/// Idle before the start and after the stop.
		/// </summary>
		public RecorderStatus Status => _recorder?.Status ?? RecorderStatus.Idle;

		/// <summary>
		/// The finished recording; null until the recorder completes.
		/// </summary>
		public string FilePath { get; private set; }

		/// <summary>
		/// Records with the video settings. A rect of all zeros records the whole selected monitor;
		/// a window handle with isRecordingWindow records that window.
		/// </summary>
		public void StartRecording(string path, ScreenRect recordRect, IntPtr windowHandle, bool isRecordingWindow,
			EventHandler<RecordingCompleteEventArgs> onComplete, EventHandler<RecordingFailedEventArgs> onFailed)
		{
			StartRecording(path, GetOptions(recordRect, windowHandle, isRecordingWindow), onComplete, onFailed);
		}

		/// <summary>
		/// A new recorder for each recording; onComplete hears of the finished file, onFailed of
		/// a recording that could not go on.
		/// </summary>
		public void StartRecording(string path, RecorderOptions options,
			EventHandler<RecordingCompleteEventArgs> onComplete, EventHandler<RecordingFailedEventArgs> onFailed)
		{
			FilePath = null;
			_recorder = Recorder.CreateRecorder(options);
			// The file is taken before the caller hears of it, so the caller may read FilePath.
			_recorder.OnRecordingComplete += (sender, e) => FilePath = e.FilePath;
			_recorder.OnRecordingComplete += onComplete;
			_recorder.OnRecordingFailed += onFailed;
			_recorder.Record(path);
		}

		private static RecorderOptions GetOptions(ScreenRect recordRect, IntPtr windowHandle, bool isRecordingWindow)
		{
			var audioOutput = Settings.Default.Record_SettingsAudioOutput;
			var audioInput = Settings.Default.Record_SettingsAudioInput;

			return new RecorderOptions
			{
				RecorderMode = RecorderMode.Video,
				IsHardwareEncodingEnabled = Settings.Default.Record_HardwareEncodingEnabled,
				IsMp4FastStartEnabled = Settings.Default.Record_IsMp4FastStart,
				AudioOptions = new AudioOptions
				{
					Bitrate = AudioBitrate.bitrate_96kbps,
					Channels = AudioChannels.Stereo,
					IsAudioEnabled = Settings.Default.Record_Audio,
					IsOutputDeviceEnabled = !string.IsNullOrEmpty(audioOutput),
					IsInputDeviceEnabled = !string.IsNullOrEmpty(audioInput),
					AudioOutputDevice = audioOutput,
					AudioInputDevice = audioInput
				},
				VideoOptions = new VideoOptions
				{
					// The quality setting's value is the bitrate, the fps setting's the frame rate.
					Bitrate = (int)Settings.Default.Record_SettingsQuality,
					Framerate = (int)Settings.Default.Record_SettingsFPS,
					Quality = 70,
					IsFixedFramerate = true,
					EncoderProfile = H264Profile.Main
				},
				DisplayOptions = new DisplayOptions(Settings.Default.Record_SelectedMonitor,
					(int)recordRect.Left, (int)recordRect.Top,
					(int)(recordRect.Right - recordRect.Left), (int)(recordRect.Bottom - recordRect.Top)),
				WindowHandle = isRecordingWindow ? windowHandle : IntPtr.Zero,
				MouseOptions = new MouseOptions
				{
					IsMouseClicksDetected = Settings.Default.Record_SettingsCaptureClicks,
					IsMousePointerEnabled = Settings.Default.Record_SettingsCaptureCursor,
					MouseClickDetectionColor = "#0F61C3",
					MouseRightClickDetectionColor = "#CE3E54",
					MouseClickDetectionRadius = 15,
					MouseClickDetectionDuration = 150
				}
			};
		}

		/// <summary>
		/// Pauses a running recording, resumes a paused one; otherwise does nothing.
		/// </summary>
		public void PauseContinueRecording()
		{
			if (Status == RecorderStatus.Paused)
			{
				_recorder.Resume();
			}
			else if (Status == RecorderStatus.Recording)
			{
				_recorder.Pause();
			}
		}

		/// <summary>
		/// Without a start there is nothing to stop.
		/// </summary>
		public void StopRecording()
		{
			_recorder?.Stop();
		}
	}
}
