/*
 * Holds the data a video settings window binds to: window and panel titles, two lists of combo
 * boxes, and a list of rows that each mix a label, a combo box and a checkbox. Text properties
 * store a language key and translate it through LanguageManager on every read, so a binding always
 * gets the current language. Each object that stores keys subscribes to
 * LanguageManager.Instance.PropertyChanged and re-raises its own property when the reported name
 * equals one of its keys, which refreshes bound text after a language switch. ComboBoxModel picks
 * its starting selection once, in its constructor, first by title and then by index.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Garsatra.Entities;
using Garsatra.Managers.Language;

namespace Garsatra.RecordVideo
{
    /// <summary>
    /// The title fields keep keys, not display text; the collections come in ready-built and are
    /// replaced only as a whole through their setters.
    /// </summary>
    internal class VideoSettingsModel : DefaultPropertyChanged
    {
        /// <summary>
        /// The three title fields hold raw language keys; UpdateLanguage_PropertyChanged compares
        /// change names against these values, not against the translated text.
        /// </summary>
        private string _windowTitle;
        private string _sideBarTitle;
        private string _audioInputsTitle;
        private ObservableCollection<ComboBoxModel> _sideBarItems;
        private ObservableCollection<ComboBoxModel> _audioInputItems;
        private ObservableCollection<RowModel> _rowContent;

        public string WindowTitle
        {
            get
            {
                // The text is translated on each read rather than cached, so raising WindowTitle
                // is enough to show new text after a language change.
                return LanguageManager.GetValueByName(_windowTitle);
            }
            set
            {
                _windowTitle = value;
                OnPropertyChanged("WindowTitle");
            }
        }

        public string SideBarTitle
        {
            get
            {
                return LanguageManager.GetValueByName(_sideBarTitle);
            }
            set
            {
                _sideBarTitle = value;
                OnPropertyChanged("SideBarTitle");
            }
        }

        public string AudioInputsTitle
        {
            get
            {
                return LanguageManager.GetValueByName(_audioInputsTitle);
            }
            set
            {
                _audioInputsTitle = value;
                OnPropertyChanged("AudioInputsTitle");
            }
        }

        public ObservableCollection<ComboBoxModel> SideBarItems
        {
            get
            {
                return _sideBarItems;
            }
            set
            {
                _sideBarItems = value;
                OnPropertyChanged("SideBarItems");
            }
        }

        public ObservableCollection<ComboBoxModel> AudioInputItems
        {
            get
            {
                return _audioInputItems;
            }
            set
            {
                _audioInputItems = value;
                OnPropertyChanged("AudioInputItems");
            }
        }

        public ObservableCollection<RowModel> RowContent
        {
            get
            {
                return _rowContent;
            }
            set
            {
                _rowContent = value;
                OnPropertyChanged("RowContent");
            }
        }

        public VideoSettingsModel(string windowTitle, string sideBarTitle, ObservableCollection<ComboBoxModel> sideBarItems, string audioInputsTitle, ObservableCollection<ComboBoxModel> audioInputItems, ObservableCollection<RowModel> rowContent)
        {
            WindowTitle = windowTitle;
            SideBarTitle = sideBarTitle;
            AudioInputsTitle = audioInputsTitle;
            SideBarItems = sideBarItems;
            AudioInputItems = audioInputItems;
            RowContent = rowContent;

            // The subscription is made after every key is stored, so the handler only runs once
            // all three fields are set.
            LanguageManager.Instance.PropertyChanged += UpdateLanguage_PropertyChanged;
        }

        /// <summary>
        /// The checks are independent rather than else-if, so if two titles share a key, one
        /// language event refreshes both. Example: a change reported as
        /// "RecordVideoSettingsToolPanel" raises only SideBarTitle when that is the side bar key.
        /// </summary>
        private void UpdateLanguage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == _windowTitle)
            {
                OnPropertyChanged("WindowTitle");
            }
            if (e.PropertyName == _sideBarTitle)
            {
                OnPropertyChanged("SideBarTitle");
            }
            if (e.PropertyName == _audioInputsTitle)
            {
                OnPropertyChanged("AudioInputsTitle");
            }
        }

        /// <summary>
        /// One settings row; the constructor decides which of its three parts to show from the
        /// values passed in.
        /// </summary>
        internal class RowModel : DefaultPropertyChanged
        {
            private string _label;
            private ComboBoxModel _combobox;
            /// <summary>
            /// This holds the language key for the checkbox text, not its checked state, which is
            /// kept in _checkboxIsChecked.
            /// </summary>
            private string _checkbox;
            private bool _labelVisible;
            private bool _comboboxVisible;
            private bool _checkboxVisible;
            private bool _checkboxIsChecked;
            private ICommand _clickCommand;

            public string LabelContent
            {
                get
                {
                    return LanguageManager.GetValueByName(_label);
                }
                set
                {
                    _label = value;
                    OnPropertyChanged("LabelContent");
                }
            }

            public ComboBoxModel Combobox
            {
                get
                {
                    return _combobox;
                }
                set
                {
                    _combobox = value;
                    OnPropertyChanged("Combobox");
                }
            }

            public string CheckBoxContent
            {
                get
                {
                    return LanguageManager.GetValueByName(_checkbox);
                }
                set
                {
                    _checkbox = value;
                    OnPropertyChanged("CheckBoxContent");
                }
            }

            /// <summary>
            /// The visibility setters are private: the flags are fixed in the constructor and do
            /// not follow later changes to the label, the checkbox key or the combo box items.
            /// </summary>
            public bool LabelVisible
            {
                get
                {
                    return _labelVisible;
                }
                private set
                {
                    _labelVisible = value;
                    OnPropertyChanged("LabelVisible");
                }
            }

            public bool ComboBoxVisible
            {
                get
                {
                    return _comboboxVisible;
                }
                private set
                {
                    _comboboxVisible = value;
                    OnPropertyChanged("ComboBoxVisible");
                }
            }

            public bool CheckBoxVisible
            {
                get
                {
                    return _checkboxVisible;
                }
                private set
                {
                    _checkboxVisible = value;
                    OnPropertyChanged("CheckBoxVisible");
                }
            }

            public bool CheckBoxIsChecked
            {
                get
                {
                    return _checkboxIsChecked;
                }
                set
                {
                    _checkboxIsChecked = value;
                    OnPropertyChanged("CheckBoxIsChecked");
                }
            }

            public ICommand ClickCommand
            {
                get
                {
                    return _clickCommand;
                }
                set
                {
                    _clickCommand = value;
                    OnPropertyChanged("ClickCommand");
                }
            }

            /// <summary>
            /// Example: new RowModel(null, null, key, command, true) shows only a checked checkbox,
            /// since LabelVisible is false, ComboBoxVisible keeps its default false and
            /// CheckBoxVisible is true.
            /// </summary>
            public RowModel(string label, ComboBoxModel comboboxData, string checkbox = null, ICommand checkboxCommand = null, bool checkboxIsChecked = false)
            {
                LabelContent = label;
                Combobox = comboboxData;
                CheckBoxContent = checkbox;
                CheckBoxIsChecked = checkboxIsChecked;
                if (checkboxCommand != null)
                {
                    ClickCommand = checkboxCommand;
                }

                LabelVisible = !string.IsNullOrEmpty(label);
                // A null combo box skips this and leaves ComboBoxVisible false. A non-null one
                // must have non-null ComboboxItems because Count is read; one item is enough to
                // show it.
                if (comboboxData != null)
                {
                    ComboBoxVisible = comboboxData.ComboboxItems.Count >= 1;
                }
                CheckBoxVisible = !string.IsNullOrEmpty(checkbox);

                LanguageManager.Instance.PropertyChanged += UpdateLanguage_PropertyChanged;
            }

            /// <summary>
            /// Only the two translated texts are refreshed here; combo box items listen for
            /// language changes themselves.
            /// </summary>
            private void UpdateLanguage_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == _label)
                {
                    OnPropertyChanged("LabelContent");
                }
                if (e.PropertyName == _checkbox)
                {
                    OnPropertyChanged("CheckBoxContent");
                }
            }
        }

        /// <summary>
        /// Holds one combo box's items, its selection as an untyped object and its command. It does
        /// not listen to language changes; its items do.
        /// </summary>
        internal class ComboBoxModel : DefaultPropertyChanged
        {
            private ObservableCollection<ComboBoxItemModel> _comboboxItems;
            private object _selectedItem;
            private ICommand _clickCommand;

            public ObservableCollection<ComboBoxItemModel> ComboboxItems
            {
                get
                {
                    return _comboboxItems;
                }
                set
                {
                    _comboboxItems = value;
                    OnPropertyChanged("ComboboxItems");
                }
            }

            public object SelectedItem
            {
                get
                {
                    return _selectedItem;
                }
                set
                {
                    _selectedItem = value;
                    OnPropertyChanged("SelectedItem");
                }
            }

            public ICommand ClickCommand
            {
                get
                {
                    return _clickCommand;
                }
                set
                {
                    _clickCommand = value;
                    OnPropertyChanged("ClickCommand");
                }
            }

            /// <summary>
            /// Selection order: a non-empty selectedItem is matched against each item's displayed
            /// Title; if nothing matched, defaultIndex is used when it lies in 0..Count-1;
            /// otherwise SelectedItem stays null. Example: with three items and no title,
            /// defaultIndex 2 selects the third item and defaultIndex 5 selects nothing.
            /// </summary>
            public ComboBoxModel(ObservableCollection<ComboBoxItemModel> comboboxItems, string selectedItem, int defaultIndex, ICommand clickCommand)
            {
                ComboboxItems = comboboxItems;

                if ( ! string.IsNullOrEmpty(selectedItem))
                {
                    // The loop does not stop at a match, so when two items show the same title the
                    // last one wins. Title is the translated or combined text, so selectedItem
                    // must be display text, not a language key.
                    foreach (ComboBoxItemModel c in ComboboxItems)
                    {
                        if (c.Title == selectedItem)
                        {
                            SelectedItem = c;
                        }
                    }
                }

                if (SelectedItem == null)
                {
                    // comboboxItems must not be null: either the loop above or this Count read
                    // dereferences it.
                    if ((defaultIndex >= 0) && (defaultIndex < ComboboxItems.Count))
                    {
                        SelectedItem = ComboboxItems[defaultIndex];
                    }
                }

                ClickCommand = clickCommand;
            }
        }

        /// <summary>
        /// One combo box entry whose Title joins an optional language key with optional fixed text;
        /// the fixed text and the combined flag are set once in the constructor.
        /// </summary>
        internal class ComboBoxItemModel : DefaultPropertyChanged
        {
            private string _title;
            private readonly string _staticStr;
            private readonly bool _combined;
            public string Title
            {
                // Three cases: not combined or no fixed text returns the translated key; combined
                // with no key returns the fixed text unchanged; combined with both returns fixed
                // text followed by the translation. Example: key "Video_FramesPerSecond",
                // combined, fixed "5 " gives "5 " plus that key's translation.
                get
                {
                    if ( ! _combined || string.IsNullOrEmpty(_staticStr))
                    {
                        return LanguageManager.GetValueByName(_title);
                    }
                    if (string.IsNullOrEmpty(_title))
                    {
                        return _staticStr;
                    }

                    return _staticStr + LanguageManager.GetValueByName(_title);
                }
                set
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }

            public ComboBoxItemModel(string title, bool combined = false, string staticStr = null)
            {
                // Title is set before _combined and _staticStr, so a listener reading Title during
                // this change would still see the not-combined form.
                Title = title;
                _combined = combined;
                _staticStr = staticStr;
                // Entries without a key show only fixed text that does not depend on the language,
                // so only keyed entries subscribe.
                if ( ! string.IsNullOrEmpty(title))
                {
                    LanguageManager.Instance.PropertyChanged += UpdateLanguage_PropertyChanged;
                }
            }

            private void UpdateLanguage_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == _title)
                {
                    OnPropertyChanged("Title");
                }
            }
        }
    }
}
