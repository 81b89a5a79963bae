/*
 * Builds the video settings model from stored settings and the available screens and devices, and
 * writes user choices back into settings. The constructor creates the option lists, turns each
 * saved value into a starting selection (a position for fixed lists, a name for devices), wraps
 * them in ComboBoxModel and RowModel objects and assigns Model last. Each command property returns
 * a new DelegateCommand whose action takes what the view passes in, a position, a bool or a
 * selected item, and sets the matching Settings.Default entry. The list orders built here must
 * agree with the position mappings in GetFpsIndex, GetQualityIndex and the commands.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Garsatra.Entities;
using Garsatra.Helpers;
using Garsatra.Managers.Language;
using Garsatra.Properties;
using WPFMediaKit.DirectShow.Controls;
using DelegateCommand = Garsatra.Entities.DelegateCommand;
using SideBarPositions = Garsatra.Entities.Settings.SideBarPositions;
using SideBarStates = Garsatra.Entities.Settings.SideBarStates;
using VideoFps = Garsatra.Entities.Settings.VideoFps;
using VideoQuality = Garsatra.Entities.Settings.VideoQuality;

namespace Garsatra.RecordVideo
{
    /// <summary>
    /// Exposes one Model, built entirely in the constructor; nothing here rebuilds it when screens
    /// or devices change afterwards.
    /// </summary>
    internal class VideoSettingsViewModel : DefaultPropertyChanged
    {
        private VideoSettingsModel _model;

        public VideoSettingsModel Model
        {
            get
            {
                return _model;
            }
            set
            {
                _model = value;
                OnPropertyChanged("Model");
            }
        }

        public VideoSettingsViewModel()
        {
            // Each entry is a number as fixed text followed by the translated frames-per-second
            // label. Positions 0 to 4 correspond to VideoFps SlideShow, Low, Medium, High and
            // Ultra in both GetFpsIndex and FpsComboBoxCommand, so reordering here means changing
            // both.
            var fps = new ObservableCollection<VideoSettingsModel.ComboBoxItemModel>
                          {
                              new VideoSettingsModel.ComboBoxItemModel("Video_FramesPerSecond", true, string.Format("{0} ", 5)),
                              new VideoSettingsModel.ComboBoxItemModel("Video_FramesPerSecond", true, string.Format("{0} ", 10)),
                              new VideoSettingsModel.ComboBoxItemModel("Video_FramesPerSecond", true, string.Format("{0} ", 15)),
                              new VideoSettingsModel.ComboBoxItemModel("Video_FramesPerSecond", true, string.Format("{0} ", 30)),
                              new VideoSettingsModel.ComboBoxItemModel("Video_FramesPerSecond", true, string.Format("{0} ", 60)),
                          };
            var quality = new ObservableCollection<VideoSettingsModel.ComboBoxItemModel>
                              {
                                  new VideoSettingsModel.ComboBoxItemModel("Video_LowQuality"),
                                  new VideoSettingsModel.ComboBoxItemModel("Video_MediumQuality"),
                                  new VideoSettingsModel.ComboBoxItemModel("Video_HighQuality")
                              };
            var monitor = new ObservableCollection<VideoSettingsModel.ComboBoxItemModel>();
            // One entry per screen showing only its friendly name, with no language key; the
            // entry's position is what gets stored as Record_SettingsMonitor.
            foreach (Screen s in Screen.AllScreens)
            {
                monitor.Add(new VideoSettingsModel.ComboBoxItemModel(null, true, ScreenHelper.DeviceFriendlyName(s)));
            }
            var webcam = new ObservableCollection<VideoSettingsModel.ComboBoxItemModel>();
            // WebcamComboBoxCommand later indexes VideoInputNames with the chosen position, so
            // entries are added in that list's order and none are skipped.
            if (MultimediaUtil.VideoInputDevices.Any())
            {
                foreach (var v in MultimediaUtil.VideoInputNames)
                {
                    webcam.Add(new VideoSettingsModel.ComboBoxItemModel(null, true, v));
                }  
            }
            
            // Positions Top, Bottom, Left, Right are cast straight to and from SideBarPositions,
            // so this order must match that enum's numeric values.
            var sideBarPos = new ObservableCollection<VideoSettingsModel.ComboBoxItemModel>
                                 {
                                     new VideoSettingsModel.ComboBoxItemModel("RecordVideoSettingsDashPos_Top"),
                                     new VideoSettingsModel.ComboBoxItemModel("RecordVideoSettingsDashPos_Bottom"),
                                     new VideoSettingsModel.ComboBoxItemModel("RecordVideoSettingsDashPos_Left"),
                                     new VideoSettingsModel.ComboBoxItemModel("RecordVideoSettingsDashPos_Right")
                                 };
            // Same direct cast rule: Pinned, Floated, Hidden must match the numeric values of
            // SideBarStates.
            var sideBarState = new ObservableCollection<VideoSettingsModel.ComboBoxItemModel>
                                   {
                                       new VideoSettingsModel.ComboBoxItemModel("RecordVideoSettingsToolPanelStates_Pinned"),
                                       new VideoSettingsModel.ComboBoxItemModel("RecordVideoSettingsToolPanelStates_Floated"),
                                       new VideoSettingsModel.ComboBoxItemModel("RecordVideoSettingsToolPanelStates_Hidden")
                                   };

            // The FPS and quality rows always come first, selected by position from the saved enum
            // values.
            var rowContent = new ObservableCollection<VideoSettingsModel.RowModel>
                                 {
                                     new VideoSettingsModel.RowModel("RecordVideoSettingsFPS", new VideoSettingsModel.ComboBoxModel(fps, null, GetFpsIndex(), FpsComboBoxCommand)),
                                     new VideoSettingsModel.RowModel("RecordVideoSettingsQuality", new VideoSettingsModel.ComboBoxModel(quality, null, GetQualityIndex(), QualityComboBoxCommand))
                                 };
            // The monitor row appears only with two or more screens. The saved index is passed
            // directly as defaultIndex, so a value outside the current screen count selects
            // nothing; for example, a saved 2 with two screens fails the 0..1 range check.
            if (monitor.Count > 1)
            {
                rowContent.Add(new VideoSettingsModel.RowModel("RecordVideoSettingsMonitor", new VideoSettingsModel.ComboBoxModel(monitor, null, Settings.Default.Record_SettingsMonitor, MonitorComboBoxCommand)));
            }
            if (webcam.Count > 0)
            {
                // The webcam is selected by saved name with defaultIndex -1, so a camera no longer
                // listed leaves nothing selected rather than falling back to the first entry.
                rowContent.Add(new VideoSettingsModel.RowModel("RecordVideoSettingsWebcam", new VideoSettingsModel.ComboBoxModel(webcam, Settings.Default.Record_SettingsWebcam, -1, WebcamComboBoxCommand)));
            }
            // Checkbox-only rows: the null label and combo box hide those parts, and the saved
            // flags set the starting checked state.
            rowContent.Add(new VideoSettingsModel.RowModel(null, null, "RecordVideoSettingsCaptureCursor", CaptureCursorCommand, Settings.Default.Record_SettingsCaptureCursor));
            rowContent.Add(new VideoSettingsModel.RowModel(null, null, "RecordVideoSettingsCaptureClicks", CaptureClicksCommand, Settings.Default.Record_SettingsCaptureClicks));

            // Both audio lists start with the keyed no-sound entry at position 0, followed by
            // device names as fixed text.
            var audioOutputsList = new ObservableCollection<VideoSettingsModel.ComboBoxItemModel> { new VideoSettingsModel.ComboBoxItemModel("Video_NoSound") };
            var audioInputsList = new ObservableCollection<VideoSettingsModel.ComboBoxItemModel> { new VideoSettingsModel.ComboBoxItemModel("Video_NoSound") };
            foreach (string audioOutput in RecordVideo.GetInstance().AudioOutputsList)
            {
                audioOutputsList.Add(new VideoSettingsModel.ComboBoxItemModel(null, true, audioOutput));
            }
            foreach (string audioInput in RecordVideo.GetInstance().AudioInputsList)
            {
                audioInputsList.Add(new VideoSettingsModel.ComboBoxItemModel(null, true, audioInput));
            }

            var sideBarItems = new ObservableCollection<VideoSettingsModel.ComboBoxModel>
                                 {
                                     new VideoSettingsModel.ComboBoxModel(sideBarState, null, (int)Settings.Default.Record_SettingsToolPanelState, SideBarStatesCommand),
                                     new VideoSettingsModel.ComboBoxModel(sideBarPos, null, (int)Settings.Default.Record_SettingsDashPos, DashPosComboBoxCommand),
                                 };
            // The saved device name is matched against displayed titles. The no-sound choice is
            // saved as an empty string, which skips name matching and falls to defaultIndex 0, the
            // no-sound entry; a saved device that is no longer listed also ends at position 0.
            var audioItems = new ObservableCollection<VideoSettingsModel.ComboBoxModel>
                                 {
                                     new VideoSettingsModel.ComboBoxModel(audioOutputsList, Settings.Default.Record_SettingsAudioOutput, 0, AudioOutputComboBoxCommand),
                                     new VideoSettingsModel.ComboBoxModel(audioInputsList, Settings.Default.Record_SettingsAudioInput, 0, AudioInputComboBoxCommand),
                                 };
            // Model is assigned only after every list and row exists, so its change notification
            // carries the finished tree.
            Model = new VideoSettingsModel("RecordVideoSettingsTitleBar",
                                        "RecordVideoSettingsToolPanel",
                                        sideBarItems,
                                        "RecordVideoSettingsAudioInputs",
                                        audioItems,
                                        rowContent);
        }

        /// <summary>
        /// Reverse of FpsComboBoxCommand: maps the saved enum to a list position. An unrecognised
        /// value gives 3, the entry whose fixed text is 30.
        /// </summary>
        private int GetFpsIndex()
        {
            switch (Settings.Default.Record_SettingsFPS)
            {
                case VideoFps.SlideShow:
                    return 0;
                case VideoFps.Low:
                    return 1;
                case VideoFps.Medium:
                    return 2;
                case VideoFps.High:
                    return 3;
                case VideoFps.Ultra:
                    return 4;
                default:
                    return 3;
            }
        }

        /// <summary>
        /// Reverse of QualityComboBoxCommand; an unrecognised saved value selects position 1, the
        /// medium entry.
        /// </summary>
        private int GetQualityIndex()
        {
            switch (Settings.Default.Record_SettingsQuality)
            {
                case VideoQuality.Low:
                    return 0;
                case VideoQuality.Medium:
                    return 1;
                case VideoQuality.High:
                    return 2;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Each read builds a new DelegateCommand, so the one read in the constructor is the
        /// instance the combo box keeps. Only int parameters are handled, and values outside 0..4
        /// fall through the switch, leaving the setting unchanged.
        /// </summary>
        private ICommand FpsComboBoxCommand
        {
            get
            {
                var command = new DelegateCommand();
                command.CommandActionWithParameter = parameter =>
                {
                    if (parameter is int)
                    {
                        switch ((int)parameter)
                        {
                            case 0:
                                Settings.Default.Record_SettingsFPS = VideoFps.SlideShow;
                                break;
                            case 1:
                                Settings.Default.Record_SettingsFPS = VideoFps.Low;
                                break;
                            case 2:
                                Settings.Default.Record_SettingsFPS = VideoFps.Medium;
                                break;
                            case 3:
                                Settings.Default.Record_SettingsFPS = VideoFps.High;
                                break;
                            case 4:
                                Settings.Default.Record_SettingsFPS = VideoFps.Ultra;
                                break;
                        }
                    }
                };
                return command;
            }
        }

        /// <summary>
        /// Same pattern for quality: only the ints 0, 1 and 2 change the setting.
        /// </summary>
        private ICommand QualityComboBoxCommand
        {
            get
            {
                var command = new DelegateCommand();
                command.CommandActionWithParameter = parameter =>
                {
                    if (parameter is int)
                    {
                        switch ((int)parameter)
                        {
                            case 0:
                                Settings.Default.Record_SettingsQuality = VideoQuality.Low;
                                break;
                            case 1:
                                Settings.Default.Record_SettingsQuality = VideoQuality.Medium;
                                break;
                            case 2:
                                Settings.Default.Record_SettingsQuality = VideoQuality.High;
                                break;
                        }
                    }
                };
                return command;
            }
        }

        /// <summary>
        /// Stores the position as given, without a range check; it follows Screen.AllScreens order
        /// as it was when the list was built.
        /// </summary>
        private ICommand MonitorComboBoxCommand
        {
            get
            {
                var command = new DelegateCommand();
                command.CommandActionWithParameter = parameter =>
                {
                    if (parameter is int)
                    {
                        var parInt = (int)parameter;
                        Settings.Default.Record_SettingsMonitor = parInt;
                    }
                };
                return command;
            }
        }

        /// <summary>
        /// The int must be a valid position in VideoInputNames. The stored value is the device
        /// name, which the constructor later matches against entry titles.
        /// </summary>
        private ICommand WebcamComboBoxCommand
        {
            get
            {
                var command = new DelegateCommand();
                command.CommandActionWithParameter = parameter =>
                {
                    if (parameter is int)
                    {
                        var parInt = (int)parameter;
                        Settings.Default.Record_SettingsWebcam = MultimediaUtil.VideoInputNames[parInt];
                    }
                };
                return command;
            }
        }

        /// <summary>
        /// Casts the position straight to SideBarPositions, which relies on the constructor's list
        /// order matching the enum values.
        /// </summary>
        private ICommand DashPosComboBoxCommand
        {
            get
            {
                var command = new DelegateCommand();
                command.CommandActionWithParameter = parameter =>
                {
                    if (parameter is int)
                    {
                        var parInt = (int)parameter;
                        Settings.Default.Record_SettingsDashPos = (SideBarPositions)parInt;
                    }
                };
                return command;
            }
        }

        /// <summary>
        /// Same direct cast, to SideBarStates.
        /// </summary>
        private ICommand SideBarStatesCommand
        {
            get
            {
                var command = new DelegateCommand();
                command.CommandActionWithParameter = parameter =>
                {
                    if (parameter is int)
                    {
                        var parInt = (int)parameter;
                        Settings.Default.Record_SettingsToolPanelState = (SideBarStates)parInt;
                    }
                };
                return command;
            }
        }

        /// <summary>
        /// Checkbox commands expect the new checked state as a bool; any other parameter type is
        /// ignored.
        /// </summary>
        private ICommand CaptureCursorCommand
        {
            get
            {
                var command = new DelegateCommand();
                command.CommandActionWithParameter = parameter =>
                {
                    if (parameter is bool)
                    {
                        var parInt = (bool)parameter;
                        Settings.Default.Record_SettingsCaptureCursor = parInt;
                    }
                };
                return command;
            }
        }

        private ICommand CaptureClicksCommand
        {
            get
            {
                var command = new DelegateCommand();
                command.CommandActionWithParameter = parameter =>
                {
                    if (parameter is bool)
                    {
                        var parInt = (bool)parameter;
                        Settings.Default.Record_SettingsCaptureClicks = parInt;
                    }
                };
                return command;
            }
        }

        /// <summary>
        /// Unlike the position-based commands, this action receives the selected entry itself. Its
        /// displayed Title is compared with the current no-sound translation: a match stores an
        /// empty string, and anything else stores the title, which for device entries is the device
        /// name.
        /// </summary>
        private ICommand AudioOutputComboBoxCommand
        {
            get
            {
                var command = new DelegateCommand();
                command.CommandActionWithParameter = parameter =>
                {
                    var par = parameter as VideoSettingsModel.ComboBoxItemModel;
                    if (par != null)
                    {
                        Settings.Default.Record_SettingsAudioOutput = par.Title == LanguageManager.Instance.Video_NoSound ? string.Empty : par.Title;
                    }
                };
                return command;
            }
        }

        /// <summary>
        /// Same mapping, applied to the input device setting.
        /// </summary>
        private ICommand AudioInputComboBoxCommand
        {
            get
            {
                var command = new DelegateCommand();
                command.CommandActionWithParameter = parameter =>
                {
                    var par = parameter as VideoSettingsModel.ComboBoxItemModel;
                    if (par != null)
                    {
                        Settings.Default.Record_SettingsAudioInput = par.Title == LanguageManager.Instance.Video_NoSound ? string.Empty : par.Title;
                    }
                };
                return command;
            }
        }
    }
}
