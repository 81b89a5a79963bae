/*
 * Runs one screen-recording session. ShowWindow opens an overlay toolbar, a record frame and, if
 * enabled, a webcam window, all sharing one view model. The overlay's commands start, pause and
 * stop recording through RecordVideoFacade. The facade's completion or failure callback closes
 * everything through CloseUI, which resets every field so the next ShowWindow starts fresh. A
 * single lazily created instance holds this state. Settings changes to audio and webcam are
 * watched only between ShowWindow and CloseUI. The captured area is either the frame's inside
 * minus a border or, in fullscreen mode, a rectangle left at zero.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using AsyncAwaitBestPractices;
using Garsatra.Infrastructure;
using Garsatra.Infrastructure.Commands;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Facades;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Logger = Garsatra.Services.Managers.Logger;
using Garsatra.Services.Storages.Garsatra.Transport;
using Garsatra.ViewModels.Base;
using Garsatra.ViewModels.RecordVideo;
using Garsatra.Views.Windows.RecordVideo;
using ScreenRecorderLib;
using WPFMediaKit.DirectShow.Controls;
using WpfScreenHelper;
using MessageBox = System.Windows.MessageBox;

namespace Garsatra.Services.RecordVideo
{
    public class RecordVideo : DefaultPropertyChanged
    {
        /// <summary>
        /// These windows exist only during a session: ShowWindow creates them (the webcam window
        /// lazily in OpenWebcamWindow) and CloseUI closes and nulls them.
        /// </summary>
        private RecordFrameWindow _frame;
        private WebcamWindow _webcam;
        private VideoOverlayWindow _overlay;
        private RecordDrawingArea _drawing;
        private VideoOverlayViewModel _dataContext;

        /// <summary>
        /// Opened is set before any window is built, and Loaded only after everything is shown;
        /// CloseUI clears both.
        /// </summary>
        public bool Opened { get; private set; }

        public bool Loaded { get; private set; }

        private bool _isRecording;

        public bool IsRecording
        {
            get => _isRecording;
            private set
            {
                _isRecording = value;
                OnPropertyChanged(nameof(IsRecording));
            }
        }

        /// <summary>
        /// Window-capture state, set only through the two-argument ShowWindow, passed to the facade
        /// and cleared in CloseUI.
        /// </summary>
        private IntPtr _windowHandle;

        private bool _isRecordingWindow;
        
        private string _videoPath;

        private RecordVideoFacade _facade;

        /// <summary>
        /// Pixels trimmed from each side of the frame window in StartRecording, so the frame's own
        /// border stays out of the recording.
        /// </summary>
        public const int BorderCutSize = 4;

        private static RecordVideo _instance;

        public static RecordVideo GetInstance()
        {
            return _instance ?? (_instance = new RecordVideo());
        }

        /// <summary>
        /// A field holding one shared command, unlike the command properties below, which build a
        /// new DelegateCommand on every get.
        /// </summary>
        readonly ICommand OpenVideoSettingsCommand = new DelegateCommand
        {
            CommandAction = () => WindowsManager.ShowSettingsWindow(SettingsMenu.Video)
        };

        private RecordVideo()
        {
        }

        public void ShowWindow(Rect startRect = default)
        {
            // A second call during a session does nothing, so windows and the settings
            // subscription are created once per session.
            if (Opened)
            {
                return;
            }

            var monitor = ScreenHelper.ScreenFromName(Settings.Default.Record_SelectedMonitor);
            // Writes back the device name of the screen ScreenFromName returned, so the stored
            // setting matches the monitor in use.
            Settings.Default.Record_SelectedMonitor = monitor.DeviceName;

            // With no capture devices, webcam is switched off before the check below, so no webcam
            // window is attempted.
            if (!MultimediaUtil.VideoInputDevices.Any())
            {
                Settings.Default.Record_Webcam = false;
            }

            Opened = true;

            RecordingHelper.CleanRecordFolder();

            // Each command property getter here builds a fresh command; the view model receives
            // these instances for the rest of the session.
            _dataContext = new VideoOverlayViewModel(CloseVideoOverlayCommand, OpenVideoSettingsCommand, ArrowToolCommand, RectangleToolCommand, PenToolCommand, StartRecordCommand, PauseContinueRecordingCommand,  StopRecordingCommand);

            _overlay = new VideoOverlayWindow
            {
                DataContext = _dataContext
            };

            _overlay.Show();

            _frame = new RecordFrameWindow(startRect)
            {
                DataContext = _dataContext
            };

            _frame.Show();

            // The drawing surface takes the chosen tool and hands back -1 once a shape is drawn.
            _drawing = new RecordDrawingArea();
            // TwoWay, so the -1 the surface writes back reaches DrawingToolIndex, which
            // SetDrawingToolIndex reads afterwards.
            _drawing.SetBinding(RecordDrawingArea.PrimitiveIndexProperty,
                new Binding(nameof(VideoOverlayViewModel.DrawingToolIndex)) { Source = _dataContext, Mode = BindingMode.TwoWay });

            _frame.MouseLeftButtonUp += (sender, args) =>
                _overlay.Activate();

            // Handlers run in subscription order, so a click on the frame activates the overlay
            // first and the settings window after it.
            _frame.MouseLeftButtonUp += (sender, args) =>
                WindowsManager.ActivateSettingsWindow();

            if (Settings.Default.Record_Webcam)
            {
                // The settings handler is subscribed only below, so this first call cannot
                // re-enter through setting changes it makes.
                OpenWebcamWindow();
            }

            // Paired with the removal at the start of CloseUI.
            Settings.Default.PropertyChanged += DefaultOnPropertyChanged;

            Loaded = true;
        }

        /// <summary>
        /// Window-capture entry point. The handle is stored before the session opens, and the flag
        /// is set after it, for StartRecording to pass to the facade.
        /// </summary>
        public void ShowWindow(Rect startRect, IntPtr windowHandle)
        {
            _windowHandle = windowHandle;
            ShowWindow(startRect);
            _isRecordingWindow = true;
        }

        /// <summary>
        /// Only Record_Audio turning on matters here. It forces MP4 on and prompts for devices only
        /// when both the output and input names are empty.
        /// </summary>
        private void DefaultOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Record_Audio")
            {
                if (!Settings.Default.Record_Audio)
                {
                    return;
                }

                if (_overlay == null)
                {
                    return;
                }
                
                if (!Settings.Default.Record_MP4)
                {
                    Settings.Default.Record_MP4 = true;
                }

                if (!string.IsNullOrEmpty(Settings.Default.Record_SettingsAudioOutput) ||
                    !string.IsNullOrEmpty(Settings.Default.Record_SettingsAudioInput))
                {
                    return;
                }

                NotificationManager.ShowSimpleText(Strings.RecordVideoSetAudio);
                WindowsManager.ShowSettingsWindow(SettingsMenu.Video);
            }

            // Both turning webcam on and turning it off go through OpenWebcamWindow, which shows
            // or hides the window to match.
            if (e.PropertyName == "Record_Webcam")
            {
                OpenWebcamWindow();
            }

            if (e.PropertyName == "Record_SettingsWebcam")
            {
                ChangeWebcam();
            }
        }

        private ICommand CloseVideoOverlayCommand => new DelegateCommand
        {
            CommandAction = CloseUI
        };

        /// <summary>
        /// The overlay's own pause command leaves IsPaused to the overlay; the external variant
        /// below toggles it itself.
        /// </summary>
        private ICommand PauseContinueRecordingCommand => new DelegateCommand
        {
            CommandAction = () =>
            {
                if (IsRecording)
                {
                    PauseContinueRecording();
                }
            }
        };

        public ICommand ArrowToolCommand => new DelegateCommand
        {
            CommandAction = () =>
            {
                // Indices passed to the view model: 0 arrow, 1 rectangle, 2 pen.
                SetDrawingToolIndex(0);
            }
        };

        public ICommand RectangleToolCommand => new DelegateCommand
        {
            CommandAction = () =>
            {
                SetDrawingToolIndex(1);
            }
        };

        public ICommand PenToolCommand => new DelegateCommand
        {
            CommandAction = () =>
            {
                SetDrawingToolIndex(2);
            }
        };

        public ICommand StartRecordCommand => new DelegateCommand
        {
            CommandAction = () =>
            {
                // StartRecording can return early when audio is on but no device is set.
                // IsRecording then stays false, and the overlay gets false as well.
                StartRecording();
                _dataContext.IsRecording = IsRecording;
                _dataContext.IsRecordingWindow = _isRecordingWindow;
            }
        };

        public ICommand PauseContinueRecordingExternalCommand => new DelegateCommand
        {
            CommandAction = () =>
            {
                if (IsRecording)
                {
                    PauseContinueRecording();
                    _dataContext.IsPaused = !_dataContext.IsPaused;
                }
            }
        };

        public ICommand StopRecordingCommand => new DelegateCommand
        {
            CommandAction = () =>
            {
                StopRecording();
                // The overlay is marked stopped at once, while this class's IsRecording stays true
                // until OnRecordingComplete runs CloseUI.
                _dataContext.IsRecording = false;
            }
        };

        /// <summary>
        /// The drawing surface covers the recorded monitor while a tool is chosen. A drawn shape puts
        /// the tool down but leaves the surface up, letting the mouse through, so the shape stays in
        /// sight until its remover takes it away.
        /// </summary>
        private void SetDrawingToolIndex(short index)
        {
            // The index is read back from the view model instead of using the argument, since the
            // view model decides the resulting tool; -1 hides the surface.
            _dataContext.SetDrawingToolIndex(index);

            if (_dataContext.DrawingToolIndex == -1)
            {
                _drawing.Hide();
            }
            else
            {
                _drawing.Show();
            }
        }

        private void OpenWebcamWindow()
        {
            if (!Opened)
            {
                return;
            }

            // An unknown webcam name turns the webcam off with a prompt and clears the name.
            // During a session, both writes raise setting changes that re-enter this method and
            // ChangeWebcam through DefaultOnPropertyChanged.
            if (!MultimediaUtil.VideoInputNames.Contains(Settings.Default.Record_SettingsWebcam))
            {
                if (Settings.Default.Record_Webcam)
                {
                    NotificationManager.ShowSimpleText(Strings.RecordVideoSetWebcam);
                    WindowsManager.ShowSettingsWindow(SettingsMenu.Video);
                    Settings.Default.Record_Webcam = false;
                }

                Settings.Default.Record_SettingsWebcam = string.Empty;
                return;
            }

            // The window is created once per session and reused: turning webcam off only stops and
            // hides it.
            if (_webcam == null)
            {
                _webcam = new WebcamWindow();
            }

            if (Settings.Default.Record_Webcam)
            {
                try
                {
                    int indexWebcam =
                        Array.IndexOf(MultimediaUtil.VideoInputNames, Settings.Default.Record_SettingsWebcam);

                    // Guards against the name list being longer than the device list. For example,
                    // with 3 names and 2 devices, a selection at index 2 returns without showing
                    // anything.
                    if (MultimediaUtil.VideoInputDevices.Length <= indexWebcam)
                    {
                        return;
                    }

                    _webcam.WebcamCaptureElement.VideoCaptureDevice =
                        MultimediaUtil.VideoInputDevices[
                            Array.IndexOf(MultimediaUtil.VideoInputNames, Settings.Default.Record_SettingsWebcam)];

                    _webcam.Show();
                }
                catch (Exception exception)
                {
                    Logger.LogManager.WriteExceptionToLog(nameof(OpenWebcamWindow), exception);
                }
            }
            else
            {
                // Capture is stopped before hiding, so a hidden window does not keep the device
                // running.
                _webcam.WebcamCaptureElement.Stop();
                _webcam.Hide();
            }
        }

        private void ChangeWebcam()
        {
            // Acts only on an existing webcam window. Turning webcam on is OpenWebcamWindow's job.
            if (_webcam == null)
            {
                return;
            }

            if (MultimediaUtil.VideoInputNames.Length == 0)
            {
                return;
            }

            if (!MultimediaUtil.VideoInputNames.Contains(Settings.Default.Record_SettingsWebcam))
            {
                // Falls back to the first known name. During a session, writing it raises
                // Record_SettingsWebcam again, so this method runs once more with that name.
                Settings.Default.Record_SettingsWebcam = MultimediaUtil.VideoInputNames[0];
                _webcam.WebcamCaptureElement.Stop();
                return;
            }

            try
            {
                int indexWebcam =
                    Array.IndexOf(MultimediaUtil.VideoInputNames, Settings.Default.Record_SettingsWebcam);

                if (MultimediaUtil.VideoInputDevices.Length <= indexWebcam)
                {
                    return;
                }

                // The running capture is stopped before the device is swapped.
                _webcam.WebcamCaptureElement.Stop();

                _webcam.WebcamCaptureElement.VideoCaptureDevice = MultimediaUtil.VideoInputDevices[indexWebcam];
            }
            catch (Exception exception)
            {
                Logger.LogManager.WriteExceptionToLog(nameof(ChangeWebcam), exception);
            }
        }

        private void CloseUI()
        {
            // Unsubscribed first, so setting changes no longer reach handlers that expect open
            // windows.
            Settings.Default.PropertyChanged -= DefaultOnPropertyChanged;

            _frame?.Close();
            _webcam?.WebcamCaptureElement.Stop();
            _webcam?.Close();
            _overlay?.Close();
            _drawing?.Close();

            _frame = null;
            _webcam = null;
            _overlay = null;
            _drawing = null;
            _videoPath = string.Empty;
            _windowHandle = IntPtr.Zero;
            _isRecordingWindow = false;

            Opened = false;
            Loaded = false;
            IsRecording = false;
            _facade = null;
            // Persists settings changed during the session, such as monitor, webcam, audio and
            // hardware-encoding choices.
            Settings.Default.Save();
        }

        private void StartRecording()
        {
            // Audio
            {
                // Stored audio device names no longer reported by the system are cleared before
                // deciding whether audio can be recorded.
                if (!ScreenRecorderLib.Recorder.GetSystemAudioDevices(AudioDeviceSource.OutputDevices)
                    .Any(device => device.DeviceName == Settings.Default.Record_SettingsAudioOutput))
                {
                    Settings.Default.Record_SettingsAudioOutput = string.Empty;
                }

                if (!ScreenRecorderLib.Recorder.GetSystemAudioDevices(AudioDeviceSource.InputDevices)
                    .Any(device => device.DeviceName == Settings.Default.Record_SettingsAudioInput))
                {
                    Settings.Default.Record_SettingsAudioInput = string.Empty;
                }

                // Audio on with neither device set stops here without recording. Audio off with a
                // device still set asks once, unless the user suppressed the alert; recording goes
                // on either way.
                if (Settings.Default.Record_Audio)
                {
                    if (string.IsNullOrEmpty(Settings.Default.Record_SettingsAudioOutput) && string.IsNullOrEmpty(Settings.Default.Record_SettingsAudioInput))
                    {
                        NotificationManager.ShowSimpleText(Strings.RecordVideoSetAudio);
                        WindowsManager.ShowSettingsWindow(SettingsMenu.Video);
                        return;
                    }
                }
                else
                {
                    if (!Settings.Default.Record_DoNotShowAudioAlert)
                    {
                        if (!string.IsNullOrEmpty(Settings.Default.Record_SettingsAudioOutput) ||
                            !string.IsNullOrEmpty(Settings.Default.Record_SettingsAudioInput))
                        {
                            var result = AlertManager
                                .CreateAlert(Strings.RecordVideo_AudioAlertText)
                                .WithCheckbox(Settings.Default, nameof(Settings.Default.Record_DoNotShowAudioAlert))
                                .WithCancelButton(Strings.RecordVideo_AudioAlertButtonRecord)
                                .WithAcceptButton(Strings.Settings_Continue)
                                .ShowDialog();

                            // The cancel button is labelled as recording with audio, so choosing
                            // it turns Record_Audio back on. The settings handler then forces MP4
                            // on.
                            if (result.ClickedButton == ButtonType.Cancel)
                            {
                                Settings.Default.Record_Audio = true;
                            }
                        }
                    }
                }
            }
            
            var filename = NameFormatterHelper.FormatFileName("Video", "");

            _facade = new RecordVideoFacade();
            _videoPath = Path.Combine(RecordingHelper.GetRecordFolder(), filename);
            // The file is named by the name formatter, placed in the record folder and always
            // given an .mp4 extension.
            _videoPath += ".mp4";

            var recordRect = new ScreenRect(0, 0, 0, 0);

            if (!Settings.Default.Record_Fullscreen)
            {
                var windowRect = WindowHelper.GetWindowAbsolutePlacement(_frame);

                // For example, a frame at Left 100, Top 50, Right 900, Bottom 650 records 104, 54,
                // 896, 646, so each side loses 4 px.
                recordRect.Left = windowRect.Left + BorderCutSize;
                recordRect.Top = windowRect.Top + BorderCutSize;

                recordRect.Right = windowRect.Right - BorderCutSize;
                recordRect.Bottom = windowRect.Bottom - BorderCutSize;
            }

            // The end of the recording is reported only through the two callbacks. IsRecording is
            // set once this call has returned.
            _facade.StartRecording(_videoPath, recordRect, _windowHandle, _isRecordingWindow, OnRecordingComplete, OnRecordingFailed);

            IsRecording = true;
        }

        private void StopRecording()
        {
            // Stopping only asks the facade to finish; the UI closes later in OnRecordingComplete.
            if (IsRecording)
            {
                _facade?.StopRecording();
            }
        }

        private void PauseContinueRecording()
        {
            if (!IsRecording)
            {
                return;
            }

            _facade.PauseContinueRecording();
        }

        private void OnRecordingComplete(object sender, RecordingCompleteEventArgs e)
        {
            var outputPath = e.FilePath;
            // Sent without awaiting, so the UI closes at once.
            DataHubRequest.Send("screencast_created").SafeFireAndForget();
            // CloseUI is handed to the main thread because it closes windows; the preview command
            // is executed here, outside that call.
            MainCommand.ExecuteInMainThread(() =>
            {
                CloseUI();
            });

            var command = new ShowVideoPreviewCommand(outputPath);
            command.Execute();
        }

        private void OnRecordingFailed(object sender, RecordingFailedEventArgs e)
        {
            // Notifies, closes the session, then checks the error text against known messages.
            // Each check is independent, so several can apply. The hardware-encoding hint turns
            // hardware encoding off for later recordings, and the two graphics-adapter messages
            // each show an alert. The error is logged under StartRecording's name.
            MainCommand.ExecuteInMainThread(() =>
            {
                NotificationManager.ShowSimpleText(e.Error);
                CloseUI();

                if (e.Error.Contains("If the problem persists, disabling hardware encoding may improve stability"))
                {
                    Settings.Default.Record_HardwareEncodingEnabled = false;
                }

                if (e.Error.Contains("The specified device interface or feature level is not supported on this system"))
                {
                    AlertManager
                        .CreateAlert(Strings.Error_GraphicCardTitle, Strings.Error_GraphicCard)
                        .WithAcceptButton(Strings.SelectApp_OK)
                        .ShowDialog();
                }
                
                if (e.Error.Contains("The GPU device instance has been suspended. Use GetDeviceRemovedReason to determine the appropriate action"))
                {
                    AlertManager
                        .CreateAlert(Strings.Error_GraphicCardTitle, Strings.Error_GraphicCard2)
                        .WithAcceptButton(Strings.SelectApp_OK)
                        .ShowDialog();
                }

                Logger.LogManager.WriteExceptionToLog(nameof(StartRecording), new Exception(e.Error));
            });
        }
    }
}
