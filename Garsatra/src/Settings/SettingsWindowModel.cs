/*
 * Plain data holder for the settings window's state: webcam and audio device name lists with the
 * current selections, the feedback fields, the email validity flag, and the width of the hotkey
 * text box. It has only auto-properties and raises no change notifications.
 */
using System.Collections.ObjectModel;

namespace Garsatra.Settings
{
    internal class SettingsWindowModel
    {
        public ObservableCollection<string> WebCams { get; set; }
        public bool WebCamsVisible { get; set; }
        public ObservableCollection<string> AudioOutputsList { get; set; }
        public ObservableCollection<string> AudioInputsList { get; set; }
        public string SelectedAudioOutput { get; set; }
        public string SelectedAudioInput { get; set; }
        public string FeedbackEmail { get; set; }
        public string FeedbackText { get; set; }
        public bool IsValidEmail { get; set; }
        public double HotkeysTextBoxWidth { get; set; }
    }
}
