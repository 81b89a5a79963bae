/*
 * Backs the editor settings page. It shows the external editor's friendly name and edits the JPEG
 * quality as a percent string. It also holds an autosave folder path, which is cleared when the
 * folder does not exist. Commands open the external-editor pop-up and pick the autosave folder
 * with a folder browser. A settings listener re-raises the friendly name whenever the chosen
 * external editor changes.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.ViewModels.Base;

using GarsatraSettings = Garsatra.Properties.Settings;

namespace Garsatra.ViewModels.UserControls.Settings
{
    public class EditorControlViewModel : DefaultPropertyChanged
    {
        public EditorControlViewModel()
        {
            GarsatraSettings.Default.PropertyChanged += UpdateSettings;
        }

        /// <summary>
        /// Looked up through ApplicationInfoHelper on each get, so it follows the ExternalEditor
        /// setting once UpdateSettings raises the change.
        /// </summary>
        public string FriendlyName => ApplicationInfoHelper.GetDefaultApplicationInfo().FriendlyName;

        public string ImageQuality
        {
            get => $"{GarsatraSettings.Default.JpegQuality}%";
            set
            {
                // Input such as "85%" or "85" becomes "85". Anything that is then not all digits,
                // such as "8.5" or an empty string, is ignored and the setting stays as it was.
                var imageQuality = value.Replace("%", "");
                var regex = new Regex("^[0-9]+$");

                if (!regex.IsMatch(imageQuality))
                {
                    return;
                }

                // Values are clamped to the range 1 to 100: "250" stores 100 and "0" stores 1.
                var convertedNumber = Convert.ToInt32(imageQuality);

                if (convertedNumber > 100)
                {
                    convertedNumber = 100;
                }

                if (convertedNumber < 1)
                {
                    convertedNumber = 1;
                }

                GarsatraSettings.Default.JpegQuality = convertedNumber;
                // Raised even when the value was clamped, so the box shows the stored number, for
                // example 100% after typing 250.
                OnPropertyChanged(nameof(ImageQuality));
            }
        }

        public string AutosaveOutputFolderPath
        {
            get => GarsatraSettings.Default.AutosaveEditorOutputFolderPath;
            set
            {
                // Empty or whitespace input is stored as given, which clears the path. A non-empty
                // path is kept only if the directory exists; otherwise the empty string is stored.
                GarsatraSettings.Default.AutosaveEditorOutputFolderPath = !string.IsNullOrWhiteSpace(value) && !System.IO.Directory.Exists(value) ? string.Empty : value;
                OnPropertyChanged(nameof(AutosaveOutputFolderPath));
            }
        }

        #region Commands

        private ICommand _showExternalEditorsWindow;
        private ICommand _setAutoSaveEditorPath;

        public ICommand ShowExternalEditorsWindow => _showExternalEditorsWindow ?? (_showExternalEditorsWindow = new DelegateCommand
        {
            CommandAction = () =>
            {
                SettingsWindowStore.SelectedPopUp = PopUp.ExternalEditor;
                SettingsWindowStore.IsPopUpOpened = true;
            }
        });

        public ICommand SetAutoSaveEditorPath => _setAutoSaveEditorPath ?? (_setAutoSaveEditorPath = new DelegateCommand
        {
            CommandAction = () =>
            {
                try
                {
                    var browser = new System.Windows.Forms.FolderBrowserDialog();

                    // Cancelling the dialog leaves the current path unchanged.
                    if (browser.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }

                    // Goes through the property so that the existence check and the change
                    // notification apply.
                    AutosaveOutputFolderPath = browser.SelectedPath;
                }
                catch (Exception e)
                {
                    // Exceptions from the dialog are logged and the path is left as it was.
                    LogManager.WriteExceptionToLog(e);
                }
            }
        });

        #endregion

        #region Private

        private void UpdateSettings(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(GarsatraSettings.Default.ExternalEditor))
            {
                OnPropertyChanged(nameof(FriendlyName));
            }
        }

        #endregion
    }
}
