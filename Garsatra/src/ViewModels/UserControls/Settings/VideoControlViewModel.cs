/*
 * Supplies the lists behind the video recording settings. Webcams come from WPFMediaKit's
 * MultimediaUtil, and audio outputs and inputs come from ScreenRecorderLib's Recorder. Each list
 * starts with a "no device" entry. Rebuilding a list also points its saved setting to an entry in
 * that list, falling back to that first entry. The lists are built in the constructor and rebuilt
 * when the Language setting changes, which also reloads the localized labels. A change to the tool
 * panel state re-raises IsSelectDashPositionActive.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Garsatra.Infrastructure.Entities;
using Garsatra.Properties;
using Garsatra.ViewModels.Base;
using ScreenRecorderLib;
using WPFMediaKit.DirectShow.Controls;

namespace Garsatra.ViewModels.UserControls.Settings
{
    public class VideoControlViewModel : DefaultPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Set to false when no video input device exists, which hides the camera choice.
        /// </summary>
        private bool                              _isWebCamerasVisible;
        private ObservableCollection<string>      _webCameras;
        private ObservableCollection<AudioDevice> _audioOutputsList;
        private ObservableCollection<AudioDevice> _audioInputsList;

        #endregion

        #region Constructor

        public VideoControlViewModel()
        {
            UpdateVideoDevices();
            UpdateSoundDevices();

            // Subscribed once and never removed; only the Language and tool panel state changes
            // are acted on.
            Properties.Settings.Default.PropertyChanged += UpdateSettings;
        }

        #endregion

        #region Properties

        public bool IsWebCamerasVisible
        {
            get
            {
                return _isWebCamerasVisible;
            }
            set
            {
                _isWebCamerasVisible = value;
                OnPropertyChanged(nameof(IsWebCamerasVisible));
            }
        }

        public ObservableCollection<string> WebCameras
        {
            get => _webCameras;
            private set
            {
                _webCameras = value;
                OnPropertyChanged(nameof(WebCameras));
            }
        }

        /// <summary>
        /// Computed on every read, with no stored field behind it; UpdateSettings raises its
        /// change.
        /// </summary>
        public bool IsSelectDashPositionActive =>
            Properties.Settings.Default.Record_SettingsToolPanelState != SideBarStates.Hidden;

        public ObservableCollection<AudioDevice> AudioOutputsList
        {
            get => _audioOutputsList;
            private set
            {
                _audioOutputsList = value;
                OnPropertyChanged(nameof(AudioOutputsList));
            }
        }

        public ObservableCollection<AudioDevice> AudioInputsList
        {
            get => _audioInputsList;
            private set
            {
                _audioInputsList = value;
                OnPropertyChanged(nameof(AudioInputsList));
            }
        }
        #endregion

        #region Methods

        private void UpdateVideoDevices()
        {
            // Presence is tested on VideoInputDevices, but the names listed come from
            // VideoInputNames.
            if (MultimediaUtil.VideoInputDevices.Any())
            {
                // The saved camera name is captured before the list is cleared, and put back below
                // if the setting has become null while the list was rebuilt.
                var cameraKey = Properties.Settings.Default.Record_SettingsWebcam;

                if (WebCameras == null)
                {
                    WebCameras = new ObservableCollection<string>();
                }
                else
                {
                    WebCameras.Clear();
                }

                IsWebCamerasVisible = true;
                // The no-webcam label always sits at index 0, so the fallback below means no
                // camera. For example, a saved "Cam A" that is no longer attached, with list [no
                // webcam, "Cam B"], becomes the no-webcam label.
                WebCameras.Add(Strings.Settings_NoWebCam);

                foreach (var camera in MultimediaUtil.VideoInputNames)
                {
                    WebCameras.Add(camera);
                }

                Properties.Settings.Default.Record_SettingsWebcam ??= cameraKey;

                if (!WebCameras.Contains(Properties.Settings.Default.Record_SettingsWebcam))
                {
                    Properties.Settings.Default.Record_SettingsWebcam = WebCameras[0];
                }
            }
            else
            {
                // With no devices, webcam recording is switched off, but the saved camera name is
                // left as it is.
                IsWebCamerasVisible = false;
                Properties.Settings.Default.Record_Webcam = false;
            }
        }

        private void UpdateSoundDevices()
        {
            // Both saved device names are captured before their lists are cleared and restored
            // later if the setting has become null meanwhile, the same pattern as for the webcam.
            var outputKey = Properties.Settings.Default.Record_SettingsAudioOutput;
            var inputKey = Properties.Settings.Default.Record_SettingsAudioInput;

            if (AudioOutputsList == null)
            {
                AudioOutputsList = new ObservableCollection<AudioDevice>();
            }
            else
            {
                AudioOutputsList.Clear();
            }

            if (AudioInputsList == null)
            {
                AudioInputsList = new ObservableCollection<AudioDevice>();
            }
            else
            {
                AudioInputsList.Clear();
            }

            // One shared entry heads both lists, and the fallbacks store this entry's DeviceName.
            var noSound = new AudioDevice("Not set", Strings.Video_NoSound);
            AudioOutputsList.Add(noSound);
            AudioInputsList.Add(noSound);

            foreach (var device in Recorder.GetSystemAudioDevices(AudioDeviceSource.OutputDevices))
            {
                AudioOutputsList.Add(device);
            }

            Properties.Settings.Default.Record_SettingsAudioOutput ??= outputKey;

            // Settings are matched by DeviceName. A saved device that is no longer reported is
            // replaced by index 0, the no-sound entry.
            if (AudioOutputsList.All(d => d.DeviceName != Properties.Settings.Default.Record_SettingsAudioOutput))
            {
                Properties.Settings.Default.Record_SettingsAudioOutput = AudioOutputsList[0].DeviceName;
            }

            foreach (var device in Recorder.GetSystemAudioDevices(AudioDeviceSource.InputDevices))
            {
                AudioInputsList.Add(device);
            }

            Properties.Settings.Default.Record_SettingsAudioInput ??= inputKey;

            if (AudioInputsList.All(d => d.DeviceName != Properties.Settings.Default.Record_SettingsAudioInput))
            {
                Properties.Settings.Default.Record_SettingsAudioInput = AudioInputsList[0].DeviceName;
            }
        }

        private void UpdateSettings(object sender, PropertyChangedEventArgs e)
        {
            // A language change rebuilds both lists, so the localized no-device entries are
            // created again from Strings.
            if (e.PropertyName == nameof(Properties.Settings.Default.Language))
            {
                UpdateVideoDevices();
                UpdateSoundDevices();
            }

            if (e.PropertyName == nameof(Properties.Settings.Default.Record_SettingsToolPanelState))
            {
                OnPropertyChanged(nameof(IsSelectDashPositionActive));
            }
        }
        #endregion
    }
}
