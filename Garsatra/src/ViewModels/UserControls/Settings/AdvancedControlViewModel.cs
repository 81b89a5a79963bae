/*
 * Backs the advanced settings page. It binds a folder path directly to the persisted
 * AutosaveOutputFolderPath setting, and provides a command that picks that folder with a Windows
 * Forms folder browser and a command that resets the settings. Both commands are created on first
 * read and reused.
 */
using System;
using System.IO;
using System.Windows.Input;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Extensions;
using Garsatra.Properties;
using Garsatra.Services.Managers.Logger;
using Garsatra.ViewModels.Base;

namespace Garsatra.ViewModels.UserControls.Settings
{
    public class AdvancedControlViewModel : DefaultPropertyChanged
    {
        #region Fields

        private ICommand _setAutoSaveScreenShotPath;
        private ICommand _resetAllSettings;

        #endregion

        #region Constructor

        #endregion
        #region Properties
        public string AutosaveOutputFolderPath
        {
            get => Properties.Settings.Default.AutosaveOutputFolderPath;
            set
            {
                // A value is kept only if it is blank or names an existing directory; anything
                // else is stored as an empty string. For example, a path to a missing folder
                // becomes "", while "  " is stored unchanged.
                Properties.Settings.Default.AutosaveOutputFolderPath = string.IsNullOrWhiteSpace(value) || Directory.Exists(value) ? value : string.Empty;
                // Raised even when the value was replaced, so the bound field shows what was
                // actually stored.
                OnPropertyChanged(nameof(AutosaveOutputFolderPath));
            }
        }

        public ICommand SetAutoSaveScreenShotPath
        {
            get
            {
                return _setAutoSaveScreenShotPath ??
                       (_setAutoSaveScreenShotPath =
                           new DelegateCommand
                           {
                               CommandAction = () =>
                               {
                                   try
                                   {
                                       // The dialog is disposed when the action ends, and a
                                       // cancelled dialog leaves the setting as it was.
                                       using var dialog = new System.Windows.Forms.FolderBrowserDialog();
                                       if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                                       {
                                           return;
                                       }

                                       // Assigning through the property applies the directory
                                       // check and the change notification.
                                       AutosaveOutputFolderPath = dialog.SelectedPath;
                                   }
                                   catch (Exception exception)
                                   {
                                       // Failures are only logged, and the user gets no message.
                                       LogManager.WriteExceptionToLog(exception);
                                   }
                               }
                           });
            }
        }

        public ICommand ResetAllSettings
        {
            get
            {
                // The whole reset is delegated to the settings object's OnResetInstanceToDefault;
                // this view model does nothing more.
                return _resetAllSettings ?? (_resetAllSettings = new DelegateCommand { CommandAction = Properties.Settings.Default.OnResetInstanceToDefault });
            }
        }
        #endregion
    }
}
