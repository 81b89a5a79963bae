/*
 * Runs one screen-recording session. ShowWindow opens the recording frame, an optional tool dash,
 * the drawing overlay, an optional webcam window and the main control window, then subscribes to
 * settings changes. From then on, setting changes drive audio prompts, the webcam, pause and
 * resume, and dash visibility. StartRecording checks the audio devices against the lists captured
 * at open, builds ScreenRecorderLib options from settings and the frame's area, and starts the
 * recorder along with a one-second timer that feeds TimerValue. Recorder callbacks run through
 * MainCommand.ExecuteInMainThread, and both completion and failure end in CloseUI, which
 * unsubscribes, closes every window, resets state and saves settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Garsatra.Commands;
using Garsatra.CommonCommands;
using Garsatra.Entities;
using Garsatra.Entities.Settings;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Properties;
using ScreenRecorderLib;
using WPFMediaKit.DirectShow.Controls;

namespace Garsatra.RecordVideo
{
    /// <summary>
    /// Shared single instance that holds the windows and the recorder for one session at a time.
    /// Opened blocks a second ShowWindow until CloseUI clears it.
    /// </summary>
    public class RecordVideo : DefaultPropertyChanged
    {
        private RecordVideoMain _main;
        private Dash _dash;
        private RecordFrame _frame;
        private RecordVideoSettings _settings;
        private WebcamWindow _webcam;
        private RecordDrawingArea _drawing;
        private bool _isRecording;
        private string _timerValue;

        /// <summary>
        /// Output file of the current recording, set by StartRecording. Rec_OnRecordingComplete
        /// reads it for the preview, and CloseUI empties it.
        /// </summary>
        private string _videoPath;
        /// <summary>
        /// A new timer is created on each StartRecording. Rec_OnStatusChanged toggles its IsEnabled
        /// to follow the recorder's status.
        /// </summary>
        private DispatcherTimer _progressTimer;
        /// <summary>
        /// Created once per session together with its three event handlers. Later StartRecording
        /// calls only push new options to it, and CloseUI drops it.
        /// </summary>
        private Recorder _recorder;
        /// <summary>
        /// Seconds counted by _progressTimer_Tick. It is reset to 0 after Record starts and again
        /// in CloseUI.
        /// </summary>
        private int _secondsElapsed;

        /// <summary>
        /// Opened is set before any window is created in ShowWindow, while Loaded is set only after
        /// all of them exist and the settings handler is attached.
        /// </summary>
        public bool Opened;
        public bool Loaded;

        public bool IsRecording
        {
            get { return _isRecording; }
            private set
            {
                _isRecording = value;
                OnPropertyChanged("IsRecording");
            }
        }

        public string TimerValue
        {
            get { return _timerValue; }
            private set
            {
                _timerValue = value;
                OnPropertyChanged("TimerValue");
            }
        }

        /// <summary>
        /// Offset applied to the frame's rectangle in StartRecording. For a rect at 100,50 sized
        /// 800x600, this gives x=104, y=54, width=796, height=596, so the right edge stays at 900
        /// and the bottom at 650.
        /// </summary>
        public const int BorderCutSize = 4;
        /// <summary>
        /// Device names read from the system when the window opens. StartRecording clears a saved
        /// device that is not in these lists. CloseUI sets both to null, so StartRecording needs an
        /// open session.
        /// </summary>
        public List<string> AudioInputsList;
        public List<string> AudioOutputsList;

        private static RecordVideo _instance;
        /// <summary>
        /// Creates the instance on the first call and returns the same one afterwards.
        /// </summary>
        public static RecordVideo GetInstance()
        {
            return _instance ?? (_instance = new RecordVideo());
        }

        private RecordVideo()
        {
        }

        public void ShowWindow(Rect startRect = default(Rect))
        {
            if (Opened)
                return;

            // The counter grows on every open. GetDashPosition checks it against 2, so the taskbar
            // adjustment applies only while its value is 1 or less, which is the first open after
            // a fresh start count.
            Settings.Default.Record_NumberOfStarts++;
            // DefaultOnPropertyChanged is attached only at the end of this method, so this reset
            // is not seen by this instance's handler.
            Settings.Default.Record_IsRecording = false;

            AudioInputsList = new List<string>();
            AudioOutputsList = new List<string>();

            // Devices are enumerated once per open, so devices plugged in later are not seen until
            // the window is reopened.
            AudioOutputsList = Recorder.GetSystemAudioDevices(AudioDeviceSource.OutputDevices);
            AudioInputsList = Recorder.GetSystemAudioDevices(AudioDeviceSource.InputDevices);

            Opened = true;

            // Folder cleanup is queued to the thread pool, so opening does not wait for it.
            StartActions();

            _frame = new RecordFrame(startRect);
            _frame.Show();

            // The dash is created here only when it is not hidden. ShowHideDash creates it later
            // if the state changes.
            if (Settings.Default.Record_SettingsToolPanelState != SideBarStates.Hidden)
            {
                _dash = new Dash(ButtonStopCommand, ButtonArrowCommand, ButtonRectangleCommand,
                    ButtonPenCommand);
                _dash.Show();
            }

            _drawing = new RecordDrawingArea();
            _drawing.Show();

            if (Settings.Default.Record_Webcam)
                OpenWebcamWindow();

            _main = new RecordVideoMain(ButtonCloseCommand, ButtonSettingsCommand, ButtonRecordCommand);
            _main.Show();

            // Clicking the frame brings the main control window back to the front.
            _frame.MouseLeftButtonUp += (sender, args) => { _main.Activate(); };

            // The handler is attached after all windows exist because its branches use _main,
            // _webcam, _dash and _frame. CloseUI detaches it first.
            Settings.Default.PropertyChanged += DefaultOnPropertyChanged;

            Loaded = true;
        }

        /// <summary>
        /// Dispatches on the changed setting's name. The branches are independent checks, so
        /// exactly one of them matches each event.
        /// </summary>
        private void DefaultOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Prompts only when audio was just turned on, the main window exists, and neither an
            // output device nor an input device is chosen. The settings window is then forced
            // open.
            if (e.PropertyName == "Record_Audio")
            {
                if (!Settings.Default.Record_Audio)
                    return;

                if (_main == null)
                    return;

                if (!string.IsNullOrEmpty(Settings.Default.Record_SettingsAudioOutput) ||
                    !string.IsNullOrEmpty(Settings.Default.Record_SettingsAudioInput))
                    return;

                NotificationManager.ShowSimpleText(LanguageManager.Instance.RecordVideoSetAudio);
                OpenSettingsWindow(_main, true);
            }

            if (e.PropertyName == "Record_Webcam")
            {
                OpenWebcamWindow();
            }

            // Record_IsRecording acts as a toggle: any change while recording flips between pause
            // and resume, whatever the new value is.
            if (e.PropertyName == "Record_IsRecording")
            {
                if (IsRecording)
                    PauseRecording();
            }

            if (e.PropertyName == "Record_SettingsWebcam")
            {
                ChangeWebcam();
            }

            if (e.PropertyName == "Record_SettingsToolPanelState")
            {
                ShowHideDash(Settings.Default.Record_SettingsToolPanelState);
            }
        }

        /// <summary>
        /// Adds one second and formats it as a TimeSpan. For example, 75 seconds becomes
        /// "00:01:15"; from one day on, a day part is prefixed, as in "1.00:00:00".
        /// </summary>
        private void _progressTimer_Tick(object sender, EventArgs e)
        {
            _secondsElapsed++;
            TimerValue = TimeSpan.FromSeconds(_secondsElapsed).ToString();
        }

        /// <summary>
        /// Returns the dock side opposite the configured dash position, so Top gives Bottom and
        /// Right gives Left, with Left for unknown values. On the early starts (counter below 2),
        /// Left becomes Right when the taskbar sits on the right.
        /// </summary>
        public static Dock GetDashPosition()
        {
            Dock dockPlace;
            switch (Settings.Default.Record_SettingsDashPos)
            {
                case SideBarPositions.Top:
                    dockPlace = Dock.Bottom;
                    break;
                case SideBarPositions.Bottom:
                    dockPlace = Dock.Top;
                    break;
                case SideBarPositions.Left:
                    dockPlace = Dock.Right;
                    break;
                case SideBarPositions.Right:
                    dockPlace = Dock.Left;
                    break;
                default:
                    dockPlace = Dock.Left;
                    break;
            }

            if (Settings.Default.Record_NumberOfStarts < 2)
            {
                var taskbar = new Taskbar();
                if (taskbar.Position == TaskbarPosition.Right && dockPlace == Dock.Left)
                    dockPlace = Dock.Right;
            }

            return dockPlace;
        }

        /// <summary>
        /// The settings value is cast to int and used as the video Framerate.
        /// </summary>
        private static int GetFps()
        {
            return (int)Settings.Default.Record_SettingsFPS;
        }

        /// <summary>
        /// The settings value is cast to int and used as the video Bitrate, not as
        /// VideoOptions.Quality, which is fixed at 70.
        /// </summary>
        private static int GetQuality()
        {
            return (int)Settings.Default.Record_SettingsQuality;
        }

        /// <summary>
        /// Each property read builds a new command. The commands are handed to window constructors
        /// in ShowWindow and ShowHideDash.
        /// </summary>
        private ICommand ButtonCloseCommand
        {
            get { return new DelegateCommand { CommandAction = CloseUI }; }
        }

        private ICommand ButtonSettingsCommand
        {
            get
            {
                return new DelegateCommand { CommandAction = () => OpenSettingsWindow(_main) };
            }
        }

        private ICommand ButtonRecordCommand
        {
            get { return new DelegateCommand { CommandAction = StartRecording }; }
        }

        private ICommand ButtonStopCommand
        {
            get { return new DelegateCommand { CommandAction = StopRecording }; }
        }

        /// <summary>
        /// Drawing tool indexes are 0 for arrow, 1 for rectangle and 2 for pen. They are set on the
        /// drawing overlay.
        /// </summary>
        private ICommand ButtonArrowCommand
        {
            get { return new DelegateCommand { CommandAction = () => SetDrawingIndex(0) }; }
        }

        private ICommand ButtonRectangleCommand
        {
            get { return new DelegateCommand { CommandAction = () => SetDrawingIndex(1) }; }
        }

        private ICommand ButtonPenCommand
        {
            get { return new DelegateCommand { CommandAction = () => SetDrawingIndex(2) }; }
        }

        /// <summary>
        /// The outer catch logs failures to queue the work item, and the inner catch logs failures
        /// of the cleanup itself, which runs off the UI thread.
        /// </summary>
        public void StartActions()
        {
            try
            {
                ThreadPool.QueueUserWorkItem(obj =>
                {
                    try
                    {
                        RecordFolder.CleanRecordFolder();
                    }
                    catch(Exception exception)
                    {
                        LogManager.WriteExceptionToLog("StartActions", exception);
                    }
                });
            }
            catch (Exception exception)
            {
                LogManager.WriteExceptionToLog("StartActions", exception);
            }
        }

        /// <summary>
        /// The settings window is created once per session, so wnd matters only on that first call.
        /// Without forceShow the call toggles visibility; with forceShow it always shows and
        /// repositions the window.
        /// </summary>
        private void OpenSettingsWindow(Window wnd, bool forceShow = false)
        {
            if (_settings == null)
                _settings = new RecordVideoSettings(wnd);

            if (_settings.Visibility == Visibility.Visible && !forceShow)
            {
                _settings.Hide();
                return;
            }

            _settings.Show();
            _settings.ChangePosition();
        }

        /// <summary>
        /// Creates the dash if it is missing and ignores the call while the dash is closing. Pinned
        /// and Floated both show it (only if it is not already visible), and Hidden hides it
        /// without closing it.
        /// </summary>
        private void ShowHideDash(SideBarStates state)
        {
            if (_dash == null)
                _dash = new Dash(ButtonStopCommand, ButtonArrowCommand, ButtonRectangleCommand, ButtonPenCommand);

            if (_dash.IsClosing) return;

            switch (state)
            {
                case SideBarStates.Pinned:
                    if (_dash.Visibility != Visibility.Visible)
                        _dash.Show();
                    break;
                case SideBarStates.Floated:
                    if (_dash.Visibility != Visibility.Visible)
                        _dash.Show();
                    break;
                case SideBarStates.Hidden:
                    _dash.Hide();
                    break;
            }
        }

        /// <summary>
        /// Requires _drawing, so it is only valid between ShowWindow and CloseUI.
        /// </summary>
        public void SetDrawingIndex(short index)
        {
            _drawing.PrimitiveIndex = index;
        }

        /// <summary>
        /// If the saved webcam name is not among the video inputs, the user is prompted only when
        /// the webcam is enabled, and the saved name is always cleared. These setting assignments
        /// raise PropertyChanged, so while subscribed they re-enter DefaultOnPropertyChanged:
        /// Record_Webcam comes back here, and Record_SettingsWebcam goes to ChangeWebcam.
        /// </summary>
        private void OpenWebcamWindow()
        {
            if (!MultimediaUtil.VideoInputNames.Contains(Settings.Default.Record_SettingsWebcam))
            {
                if (Settings.Default.Record_Webcam)
                {
                    NotificationManager.ShowSimpleText(LanguageManager.Instance.RecordVideoSetWebcam);
                    OpenSettingsWindow(_main, true);

                    Settings.Default.Record_Webcam = false;
                }
                Settings.Default.Record_SettingsWebcam = string.Empty;
                return;
            }

            // The webcam window is created lazily and reused. Disabling the webcam stops capture
            // and hides the window rather than closing it.
            if (_webcam == null)
                _webcam = new WebcamWindow();
            if (Settings.Default.Record_Webcam)
            {
                try
                {
                    // The device is picked by the name's position, which treats VideoInputNames
                    // and VideoInputDevices as parallel arrays. The length check stops an index
                    // past the end of the device array.
                    var deviceId = Array.IndexOf(MultimediaUtil.VideoInputNames,
                        Settings.Default.Record_SettingsWebcam);

                    if (MultimediaUtil.VideoInputDevices.Length <= deviceId) return;

                    _webcam.WebcamCaptureElement.VideoCaptureDevice =
                                            MultimediaUtil.VideoInputDevices[
                                                Array.IndexOf(MultimediaUtil.VideoInputNames,
                                                    Settings.Default.Record_SettingsWebcam)];
                    _webcam.Show();
                }
                catch (Exception exception)
                {
                    LogManager.WriteExceptionToLog("OpenWebcamWindow", exception);
                }
            }
            else
            {
                _webcam.WebcamCaptureElement.Stop();
                _webcam.Hide();
            }
        }

        /// <summary>
        /// Does nothing until the webcam window exists or when there are no video inputs. An
        /// unknown name is replaced by the first input, and that assignment re-enters this method
        /// through the settings event with a valid name.
        /// </summary>
        private void ChangeWebcam()
        {
            if (_webcam == null)
                return;

            if (MultimediaUtil.VideoInputNames.Length == 0) return;

            if (!MultimediaUtil.VideoInputNames.Contains(Settings.Default.Record_SettingsWebcam))
            {
                Settings.Default.Record_SettingsWebcam = MultimediaUtil.VideoInputNames[0];
                _webcam.WebcamCaptureElement.Stop();
                return;
            }

            try
            {
                var deviceId = Array.IndexOf(MultimediaUtil.VideoInputNames,
                    Settings.Default.Record_SettingsWebcam);
                if (MultimediaUtil.VideoInputDevices.Length <= deviceId) return;

                // Capture is stopped before the device is swapped. This method does not show the
                // window.
                _webcam.WebcamCaptureElement.Stop();
                _webcam.WebcamCaptureElement.VideoCaptureDevice = MultimediaUtil.VideoInputDevices[deviceId];
            }
            catch (Exception exception)
            {
                LogManager.WriteExceptionToLog("ChangeWebcam", exception);
            }
        }

        /// <summary>
        /// Unsubscribes before closing and resetting, so the changes below cannot trigger the
        /// settings handlers. Webcam capture is stopped before its window closes, and settings are
        /// saved last to persist changes made during the session.
        /// </summary>
        private void CloseUI()
        {
            Settings.Default.PropertyChanged -= DefaultOnPropertyChanged;

            _frame?.Close();
            _dash?.Close();
            _webcam?.WebcamCaptureElement.Stop();
            _webcam?.Close();
            _main?.Close();
            _drawing?.Close();
            _settings?.Close();

            _frame = null;
            _dash = null;
            _webcam = null;
            _main = null;
            _drawing = null;
            _settings = null;
            _videoPath = string.Empty;
            _secondsElapsed = 0;

            _progressTimer?.Stop();
            _progressTimer = null;

            Opened = false;
            Loaded = false;
            IsRecording = false;
            TimerValue = "00:00:00";

            AudioInputsList = null;
            AudioOutputsList = null;

            _recorder = null;

            Settings.Default.Save();
        }

        /// <summary>
        /// Requires an open session, because it reads the audio lists and _frame, which are null
        /// after CloseUI.
        /// </summary>
        public void StartRecording()
        {
            // Saved device names missing from the current lists are cleared, so the checks that
            // follow see them as unset.
            if (!AudioInputsList.Contains(Settings.Default.Record_SettingsAudioInput))
                Settings.Default.Record_SettingsAudioInput = string.Empty;

            if (!AudioOutputsList.Contains(Settings.Default.Record_SettingsAudioOutput))
                Settings.Default.Record_SettingsAudioOutput = string.Empty;

            // Audio is on but no device is chosen, so the method prompts and returns before any
            // window is closed or the timer is created.
            if (Settings.Default.Record_Audio &&
                string.IsNullOrEmpty(Settings.Default.Record_SettingsAudioOutput) &&
                string.IsNullOrEmpty(Settings.Default.Record_SettingsAudioInput))
            {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.RecordVideoSetAudio);
                OpenSettingsWindow(_main, true);
                return;
            }
            
            _settings?.Close();
            _main?.Close();
            // The dash stays open unless its state is Hidden, since it carries the stop button.
            if (Settings.Default.Record_SettingsToolPanelState == SideBarStates.Hidden)
                _dash?.Close();

            // The time part uses hyphens instead of colons in the file name.
            var fileName = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");

            _videoPath = Path.Combine(RecordFolder.GetRecordFolder(), fileName + ".mp4");

            _progressTimer = new DispatcherTimer();
            _progressTimer.Tick += _progressTimer_Tick;
            _progressTimer.Interval = TimeSpan.FromSeconds(1);
            _progressTimer.Start();

            // The saved monitor index selects from AllScreens and is not range-checked here.
            var monitorDeviceName = System.Windows.Forms.Screen.AllScreens[Settings.Default.Record_SettingsMonitor].DeviceName;

            // In full-screen mode these zeros are passed to DisplayOptions unchanged.
            var x = 0;
            var y = 0;
            var width = 0;
            var height = 0;

            if (!Settings.Default.Record_Fullscreen)
            {
                // The frame is prepared for recording before its area is read.
                _frame.InitiateRecord();

                var rect = ScreenHelper.GetRecordArea(_frame);

                x = Convert.ToInt32(rect.Left + BorderCutSize);
                y = Convert.ToInt32(rect.Top + BorderCutSize);
                width = Convert.ToInt32(rect.Width - BorderCutSize);
                height = Convert.ToInt32(rect.Height - BorderCutSize);
            }
            else
            {
                _frame.Hide();
            }

            _webcam?.InitiateRecord();

            // Each audio source is enabled only when a device name is set for it.
            var audioOutputDevice = !string.IsNullOrEmpty(Settings.Default.Record_SettingsAudioOutput);
            var audioInputDevice = !string.IsNullOrEmpty(Settings.Default.Record_SettingsAudioInput);

            var options = new RecorderOptions
            {
                RecorderMode = RecorderMode.Video,
                IsThrottlingDisabled = false,
                IsHardwareEncodingEnabled = Settings.Default.Record_HardwareEncodingEnabled,
                IsLowLatencyEnabled = false,
                IsMp4FastStartEnabled = Settings.Default.Record_IsMp4FastStart,
                AudioOptions = new AudioOptions
                {
                    Bitrate = AudioBitrate.bitrate_96kbps,
                    Channels = AudioChannels.Stereo,
                    IsAudioEnabled = Settings.Default.Record_Audio,
                    IsOutputDeviceEnabled = audioOutputDevice,
                    IsInputDeviceEnabled = audioInputDevice,
                    AudioOutputDevice = Settings.Default.Record_SettingsAudioOutput,
                    AudioInputDevice = Settings.Default.Record_SettingsAudioInput
                },
                VideoOptions = new VideoOptions
                {
                    Bitrate = GetQuality(),
                    Framerate = GetFps(),
                    Quality = 70,
                    IsFixedFramerate = true,
                    EncoderProfile = H264Profile.Main
                },
                DisplayOptions = new DisplayOptions(monitorDeviceName, x, y, width, height),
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

            // The first start in a session creates the recorder and wires its events. Restarts
            // reuse it through SetOptions so the handlers are not attached twice.
            if (_recorder == null)
            {
                _recorder = Recorder.CreateRecorder(options);

                _recorder.OnRecordingComplete += Rec_OnRecordingComplete;
                _recorder.OnRecordingFailed += Rec_OnRecordingFailed;
                _recorder.OnStatusChanged += Rec_OnStatusChanged;
            }
            else
            {
                _recorder.SetOptions(options);
            }

            // The elapsed counter is reset after Record is called. The timer has already started,
            // so a tick landing in between is discarded.
            _recorder.Record(_videoPath);

            _secondsElapsed = 0;

            IsRecording = true;
        }

        /// <summary>
        /// Stopping only signals the recorder. The preview and the cleanup happen later, in
        /// Rec_OnRecordingComplete.
        /// </summary>
        public void StopRecording()
        {
            _recorder?.Stop();
        }

        /// <summary>
        /// Toggles between pause and resume. Resuming restores the frame colour and hides the frame
        /// again in full-screen mode. Pausing shows the frame in full-screen mode and marks its
        /// colour. The timer is paused and resumed by Rec_OnStatusChanged, not here.
        /// </summary>
        private void PauseRecording()
        {
            if (_recorder == null)
                return;

            if (_recorder.Status == RecorderStatus.Paused)
            {
                _recorder.Resume();
                _frame.ChangeFrameColor(false);
                if (Settings.Default.Record_Fullscreen)
                    _frame.Hide();
                return;
            }

            if (Settings.Default.Record_Fullscreen)
                _frame.Show();
            _frame.ChangeFrameColor(true);
            _recorder.Pause();
        }

        /// <summary>
        /// Runs on the main thread: it closes the session, shows the error text and logs it. Two
        /// error texts are matched: the first turns off hardware encoding for later starts, and the
        /// second shows the graphics card alert.
        /// </summary>
        private void Rec_OnRecordingFailed(object sender, RecordingFailedEventArgs e)
        {
            MainCommand.ExecuteInMainThread(() =>
            {
                CloseUI();
                NotificationManager.ShowSimpleText(e.Error);

                if (e.Error.Contains("If the problem persists, disabling hardware encoding may improve stability"))
                    Properties.Settings.Default.Record_HardwareEncodingEnabled = false;

                if (e.Error.Contains("The specified device interface or feature level is not supported on this system"))
                    new ShowAlertCommand(Properties.Strings.Error_GraphicCardTitle, Properties.Strings.Error_GraphicCard,
                        Properties.Strings.MessageBoxEx_Button_Ok, null, true).Execute();

                LogManager.WriteExceptionToLog("StartRecording", new Exception(e.Error));

            });
        }

        /// <summary>
        /// The preview command is built before CloseUI runs, because CloseUI empties _videoPath.
        /// </summary>
        private void Rec_OnRecordingComplete(object sender, RecordingCompleteEventArgs e)
        {
            MainCommand.ExecuteInMainThread(() =>
            {
                var recordCommand = new ShowVideoPreviewCommand(_videoPath);
                recordCommand.Execute();
                CloseUI();
            });
        }

        /// <summary>
        /// Recording re-enables the timer and Paused disables it, while Idle and Finishing leave it
        /// as it is. Any other status throws inside the main-thread action.
        /// </summary>
        private void Rec_OnStatusChanged(object sender, RecordingStatusEventArgs e)
        {
            MainCommand.ExecuteInMainThread(() =>
             {
                 switch (e.Status)
                 {
                     case RecorderStatus.Recording:
                         if (_progressTimer != null)
                             _progressTimer.IsEnabled = true;
                         break;
                     case RecorderStatus.Paused:
                         if (_progressTimer != null)
                             _progressTimer.IsEnabled = false;
                         break;
                     case RecorderStatus.Idle:
                         break;
                     case RecorderStatus.Finishing:
                         break;
                     default:
                         throw new ArgumentOutOfRangeException();
                 }
             });
        }
    }
}
