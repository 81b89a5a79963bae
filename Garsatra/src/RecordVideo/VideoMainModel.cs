/*
 * Supplies the record-video window's bindable text, toggle states and commands. Each text property
 * stores a resource key and resolves it through LanguageManager.GetValueByName on every read, so
 * nothing is translated ahead of time. The three toggle properties store setting names and read
 * and write Settings.Default under those names. The constructor subscribes to PropertyChanged on
 * both LanguageManager.Instance and Settings.Default. The two handlers map a changed key or
 * setting name back to this model's property name and re-raise it, so bound controls re-read their
 * values.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Garsatra.Entities;
using Garsatra.Managers.Language;
using Garsatra.Properties;

namespace Garsatra.RecordVideo
{
    internal class VideoMainModel : DefaultPropertyChanged
    {
        /// <summary>
        /// Maps each text resource key to the name of the property that exposes it, so a language
        /// change naming a key becomes a property notification. It is built once in the constructor
        /// from the keys as they were passed then.
        /// </summary>
        private readonly Dictionary<string, string> _valuesToUpdate;
        /// <summary>
        /// This field and the nine below hold resource keys, not display text; each property getter
        /// translates its key on every read.
        /// </summary>
        private string _windowTitle;
        private string _toolTip;
        private string _buttonArea;
        private string _buttonFullscreen;
        private string _buttonAudioOn;
        private string _buttonAudioOff;
        private string _buttonWebcamOn;
        private string _buttonWebcamOff;
        private string _buttonSettings;
        private string _buttonRecord;
        /// <summary>
        /// These three hold names of entries in Settings.Default; they are readonly, so each toggle
        /// stays tied to one setting for the model's lifetime.
        /// </summary>
        private readonly string _buttonFullscreenChecked;
        private readonly string _buttonAudioChecked;
        private readonly string _buttonWebcamChecked;
        private ICommand _buttonCloseCommand;
        private ICommand _buttonSettingsCommand;
        private ICommand _buttonRecordCommand;

        public string WindowTitle
        {
            // Returns the translation of the stored key rather than the key itself, so the first
            // read after a language switch already yields the new text.
            get { return LanguageManager.GetValueByName(_windowTitle); }
            set
            {
                // Only the key is replaced; the new value is translated when bindings re-read
                // after the notification below.
                _windowTitle = value;
                OnPropertyChanged("WindowTitle");
            }
        }

        public string ToolTip
        {
            get { return LanguageManager.GetValueByName(_toolTip); }
            set
            {
                _toolTip = value;
                OnPropertyChanged("ToolTip");
            }
        }

        public string ButtonArea
        {
            get { return LanguageManager.GetValueByName(_buttonArea); }
            set
            {
                _buttonArea = value;
                OnPropertyChanged("ButtonArea");
            }
        }

        public string ButtonFullscreen
        {
            get { return LanguageManager.GetValueByName(_buttonFullscreen); }
            set
            {
                _buttonFullscreen = value;
                OnPropertyChanged("ButtonFullscreen");
            }
        }

        public string ButtonAudioOn
        {
            get { return LanguageManager.GetValueByName(_buttonAudioOn); }
            set
            {
                _buttonAudioOn = value;
                OnPropertyChanged("ButtonAudioOn");
            }
        }

        public string ButtonAudioOff
        {
            get { return LanguageManager.GetValueByName(_buttonAudioOff); }
            set
            {
                _buttonAudioOff = value;
                OnPropertyChanged("ButtonAudioOff");
            }
        }

        public string ButtonWebcamOn
        {
            get { return LanguageManager.GetValueByName(_buttonWebcamOn); }
            set
            {
                _buttonWebcamOn = value;
                OnPropertyChanged("ButtonWebcamOn");
            }
        }
        public string ButtonWebcamOff
        {
            get { return LanguageManager.GetValueByName(_buttonWebcamOff); }
            set
            {
                _buttonWebcamOff = value;
                OnPropertyChanged("ButtonWebcamOff");
            }
        }

        public string ButtonSettings
        {
            get { return LanguageManager.GetValueByName(_buttonSettings); }
            set
            {
                _buttonSettings = value;
                OnPropertyChanged("ButtonSettings");
            }
        }

        public string ButtonRecord
        {
            get { return LanguageManager.GetValueByName(_buttonRecord); }
            set
            {
                _buttonRecord = value;
                OnPropertyChanged("ButtonRecord");
            }
        }

        public bool ButtonFullscreenChecked
        {
            // Reads the setting by name and converts it with Convert.ToBoolean, which returns
            // false for a null value and parses strings such as "True".
            get { return System.Convert.ToBoolean(Settings.Default[_buttonFullscreenChecked]); }
            set
            {
                // The value is stored in Settings.Default under the setting name, not in this
                // model, so any code reading that setting sees the same choice.
                Settings.Default[_buttonFullscreenChecked] = value;
                OnPropertyChanged("ButtonFullscreenChecked");
            }
        }

        public bool ButtonAudioChecked
        {
            get { return System.Convert.ToBoolean(Settings.Default[_buttonAudioChecked]); }
            set
            {
                Settings.Default[_buttonAudioChecked] = value;
                OnPropertyChanged("ButtonAudioChecked");
            }
        }

        public bool ButtonWebcamChecked
        {
            get { return System.Convert.ToBoolean(Settings.Default[_buttonWebcamChecked]); }
            set
            {
                Settings.Default[_buttonWebcamChecked] = value;
                OnPropertyChanged("ButtonWebcamChecked");
            }
        }

        public ICommand ButtonCloseCommand
        {
            // Commands are kept exactly as passed; this model neither runs nor checks them.
            get { return _buttonCloseCommand; }
            set
            {
                _buttonCloseCommand = value;
                OnPropertyChanged("ButtonCloseCommand");
            }
        }

        public ICommand ButtonSettingsCommand
        {
            get { return _buttonSettingsCommand; }
            set
            {
                _buttonSettingsCommand = value;
                OnPropertyChanged("ButtonSettingsCommand");
            }
        }

        public ICommand ButtonRecordCommand
        {
            get { return _buttonRecordCommand; }
            set
            {
                _buttonRecordCommand = value;
                OnPropertyChanged("ButtonRecordCommand");
            }
        }

        public VideoMainModel(string title, string toolTip, string buttonArea, string buttonFullscreen, 
                               string buttonAudioOn, string buttonAudioOff, 
                               string buttonWebcamOn, string buttonWebcamOff, 
                               string buttonSettings, string buttonRecord,
                               string buttonFullscreenChecked,
                               string buttonButtonAudioChecked,
                               string buttonWebcamChecked,
                               ICommand buttonCloseCommand,
                               ICommand buttonSettingsCommand,
                               ICommand buttonRecordCommand)
        {
            // Keys and setting names are stored in fields before the dictionary is built, because
            // its initializer reads these fields.
            _windowTitle = title;
            _toolTip = toolTip;
            _buttonArea = buttonArea;
            _buttonFullscreen = buttonFullscreen;
            _buttonAudioOn = buttonAudioOn;
            _buttonAudioOff = buttonAudioOff;
            _buttonWebcamOn = buttonWebcamOn;
            _buttonWebcamOff = buttonWebcamOff;
            _buttonSettings = buttonSettings;
            _buttonRecord = buttonRecord;
            _buttonFullscreenChecked = buttonFullscreenChecked;
            _buttonAudioChecked = buttonButtonAudioChecked;
            _buttonWebcamChecked = buttonWebcamChecked;
            // Commands go through their property setters, which raise PropertyChanged; no listener
            // can be attached yet while the constructor runs.
            ButtonCloseCommand = buttonCloseCommand;
            ButtonSettingsCommand = buttonSettingsCommand;
            ButtonRecordCommand = buttonRecordCommand;

            // The collection initializer uses Add, so two equal keys make the constructor throw
            // ArgumentException and a null key throws ArgumentNullException. Example: the key
            // "RecordVideoButtonRecord" maps to "ButtonRecord".
            _valuesToUpdate = new Dictionary<string, string>
            {
                {_windowTitle, "WindowTitle"},
                {_toolTip, "ToolTip"},
                {_buttonArea, "ButtonArea"},
                {_buttonFullscreen, "ButtonFullscreen"},
                {_buttonAudioOn, "ButtonAudioOn"},
                {_buttonAudioOff, "ButtonAudioOff"},
                {_buttonWebcamOn, "ButtonWebcamOn"},
                {_buttonWebcamOff, "ButtonWebcamOff"},
                {_buttonSettings, "ButtonSettings"},
                {_buttonRecord, "ButtonRecord"}
            };

            // Both subscriptions come last, after every field the handlers read has been set.
            LanguageManager.Instance.PropertyChanged += UpdateLanguage_PropertyChanged;
            Settings.Default.PropertyChanged += UpdateSettings_PropertyChanged;
        }

        private void UpdateLanguage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only keys known to this model react. For example, a change named
            // "RecordVideoButtonRecord" becomes a ButtonRecord notification, and the getter then
            // fetches the new translation; other names are ignored.
            if(_valuesToUpdate.ContainsKey(e.PropertyName))
                OnPropertyChanged(_valuesToUpdate[e.PropertyName]);
        }

        private void UpdateSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each name is checked separately, so one settings change can raise several toggles if
            // fields share a setting name. The handler also picks up changes to these settings
            // that Settings.Default reports from writes made outside this model.
            if (e.PropertyName == _buttonFullscreenChecked)
                OnPropertyChanged("ButtonFullscreenChecked");
            if (e.PropertyName == _buttonAudioChecked)
                OnPropertyChanged("ButtonAudioChecked");
            if (e.PropertyName == _buttonWebcamChecked)
                OnPropertyChanged("ButtonWebcamChecked");
        }
    }
}
