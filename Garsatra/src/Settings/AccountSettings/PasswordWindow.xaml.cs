/*
 * Dialog that asks for a passphrase and stores it in the SFTP settings as it is typed. Its title
 * and button captions are held as language-resource keys and translated through LanguageManager on
 * each read. On Loaded the keys are set and the window subscribes to LanguageManager's
 * PropertyChanged. It passes matching changes on to the wrapper properties, so bindings pick up a
 * new language. OK and Cancel set DialogResult to true or false before closing.
 */
using NativeHelpers;
using Garsatra.Helpers;
using Garsatra.Managers.Language;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Garsatra.Settings.AccountSettings
{
    /// <summary>
    /// Interaction logic for PasswordWindow.xaml
    /// </summary>
    public partial class PasswordWindow : NativeHelpers.PerMonitorDPIWindow, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// These fields hold resource keys, not display text; the public properties translate them.
        /// </summary>
        private string _title;
        private string _buttonOK;
        private string _buttonCancel;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this,
                new System.ComponentModel.PropertyChangedEventArgs(prop));
        }

        public string WindowTitle
        {
            // Translated on every get, so a language switch only needs a PropertyChanged for
            // WindowTitle to refresh the shown text.
            get { return LanguageManager.GetValueByName(_title); }
            set
            {
                _title = value;
                OnPropertyChanged();
            }
        }
        public string ButtonOK
        {
            get { return LanguageManager.GetValueByName(_buttonOK); }
            set
            {
                _buttonOK = value;
                OnPropertyChanged();
            }
        }
        public string ButtonCancel
        {
            get { return LanguageManager.GetValueByName(_buttonCancel); }
            set
            {
                _buttonCancel = value;
                OnPropertyChanged();
            }
        }

        public PasswordWindow()
        {
            InitializeComponent();
        }

        private void PasswordWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.WindowTitle = "Settings_PassPhrase";
            this.ButtonOK = "MessageBoxEx_Button_Ok";
            this.ButtonCancel = "Button_Cancel";
            // The keys are set before subscribing, so InstanceOnPropertyChanged can match incoming
            // property names against them.
            LanguageManager.Instance.PropertyChanged += InstanceOnPropertyChanged;
        }

        private void InstanceOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A change event whose name equals a stored key, such as "Button_Cancel", is raised
            // again under the wrapper property's name, here ButtonCancel. The three checks are
            // independent, so a name that matches several keys raises each of them.
            if (e.PropertyName == _title)
            {
                OnPropertyChanged(nameof(WindowTitle));
            }

            if (e.PropertyName == _buttonOK)
            {
                OnPropertyChanged(nameof(ButtonOK));
            }

            if (e.PropertyName == _buttonCancel)
            {
                OnPropertyChanged(nameof(ButtonCancel));
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void ButtonOK_OnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // The passphrase is saved as it is typed, so it is already stored whether the dialog
            // ends with OK or Cancel.
            Properties.SFTP.Default.Passphrase = CryptoHelper.Encrypt(PasswordBox.Password);
        }
    }
}
