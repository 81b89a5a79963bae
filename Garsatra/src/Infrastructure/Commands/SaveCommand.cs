using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Files;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.Infrastructure.Commands
{
    public class SaveCommand : MainCommand
    {
        private readonly BitmapSource _pictureToSave;
        private readonly string title;
        private readonly bool _isIsFromEditor;
        private string _fileName;

        public SaveCommand(BitmapSource thePicture, string title, bool isIsFromEditor = false)
        {
            _pictureToSave = thePicture;
            this.title = title;
            _isIsFromEditor = isIsFromEditor;
        }

        protected override void ImplementCommand()
        {
            var isSaved = DoSave();
            RaiseCommandFinished(new SaveCommandEventArgs(isSaved));
        }

        private bool DoSave()
        {
            _fileName = NameFormatterHelper.CorrectInvalidCharactersAndLength(title);
            var result = false;
            var isNeedloop = true;

            if (_isIsFromEditor)
            {
                if (Settings.Default.Editor_IsAutosaveToOutputFolder && Directory.Exists(Settings.Default.AutosaveEditorOutputFolderPath))
                {
                    result = AutoSaveFile.SaveFile(_pictureToSave, _fileName, Settings.Default.AutosaveEditorOutputFolderPath);

                    if (result && !Settings.Default.IsHideSuccessNotifications)
                    {
                        NotificationManager.ShowSimpleText(
                            Strings.Settings_FileSaved, null, 3000,
                            () =>
                            {
                                Process.Start("explorer.exe", Settings.Default.AutosaveEditorOutputFolderPath);
                            });
                    }
                }
            }
            else
            {
                if (Settings.Default.AutosaveState == AutosaveChoice.Screenshots || (Settings.Default.AutosaveState == AutosaveChoice.All && Directory.Exists(Settings.Default.AutosaveOutputFolderPath)))
                {
                    result = AutoSaveFile.SaveFile(_pictureToSave, _fileName, Settings.Default.AutosaveOutputFolderPath);
                    if (result && !Settings.Default.IsHideSuccessNotifications)
                    {
                        NotificationManager.ShowSimpleText(
                            Strings.Settings_FileSaved, null, 3000,
                            () =>
                            {
                                Process.Start("explorer.exe", Settings.Default.AutosaveOutputFolderPath);
                            });
                    }
                }
            }

            while (result == false && isNeedloop)
            {
                try
                {
                    result = SaveInDialog(out isNeedloop);
                    if (result && !Settings.Default.IsHideSuccessNotifications)
                    {
                        NotificationManager.ShowSimpleText(Strings.Settings_FileSaved);
                    }
                }
                catch (Exception ex)
                {
                    isNeedloop = false;
                    LogManager.WriteExceptionToLog(nameof(DoSave), ex);
                }
            }

            return result;
        }

        private bool SaveInDialog(out bool canContinue)
        {
            string path;
            canContinue = ShowSaveDialog(_fileName, out path);
            if (canContinue)
            {
                FileSaver saver;
                if (path.ToLower().EndsWith(".jpg") || path.ToLower().EndsWith(".jpeg"))
                {
                    saver = new JPGfileSaver();
                }
                else
                {
                    saver = new PNGfileSaver();
                }

                return saver.Save(_pictureToSave, path, isOverride: true);
            }

            return false;
        }

        private static bool ShowSaveDialog(string filename, out string path)
        {
            var result = false;

            path = "";
            var filter = "";

            switch (Settings.Default.FileFormatExtension)
            {
                case FileFormatExtension.Png:
                    filter = "PNG (*.png)|*.png|JPEG (*.jpg)|*.jpg";
                    break;

                case FileFormatExtension.Jpg:
                    filter = "JPEG (*.jpg)|*.jpg|PNG (*.png)|*.png";
                    break;
            }

            var saveFileDialog = new SaveFileDialog
            {
                SupportMultiDottedExtensions = true,
                Filter = filter,
                FileName = filename
            };

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                path = saveFileDialog.FileName;
                result = true;
            }

            return result;
        }
    }
}
