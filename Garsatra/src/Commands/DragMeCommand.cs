/*
 * Writes a picture to an image file in the application's temporary folder when the command is
 * constructed. On execution it starts a drag-and-drop of that file from the main window, offering
 * only a copy. The constructor stores the file path in _fname, or null if naming, encoding or
 * writing failed, and ImplementCommand skips the drag when it is null. In every case
 * ImplementCommand finishes by raising CommandFinished with a flag that is true only when the drop
 * target accepted the data.
 */
namespace Garsatra.Commands
{
    using System;
    using System.Collections.Specialized;
    using System.IO;
    using System.Windows;
    using System.Windows.Media.Imaging;

    using Garsatra.Infrastructure.Commands.Base;
    using Garsatra.Infrastructure.Entities;
    using Garsatra.Infrastructure.Helpers;
    using Garsatra.Properties;
    using Garsatra.Services.Managers;
    using Garsatra.Services.Managers.Logger;

    public class DragMeCommand : MainCommand
    {
        /// <summary>
        /// Full path of the written image, or null when the constructor's try block failed;
        /// ImplementCommand reads null as "nothing to drag".
        /// </summary>
        private readonly string _fname;

        public DragMeCommand(BitmapSource picture, string theTitle)
        {
            try
            {
                // The title goes through the name helper before an extension is appended, and the
                // same cleaned name is used for either format.
                var fileName = NameFormatterHelper.CorrectInvalidCharactersAndLength(theTitle);
                BitmapEncoder fileEncoder;
                // Jpg writes JPEG at the chosen quality; Png and any other value write PNG.
                switch (Settings.Default.FileFormatExtension)
                {
                    case FileFormatExtension.Png:
                        _fname = Path.Combine(ApplicationManager.GetTempFolder(), fileName + ".png");
                        fileEncoder = new PngBitmapEncoder();
                        break;
                    case FileFormatExtension.Jpg:
                        _fname = Path.Combine(ApplicationManager.GetTempFolder(), fileName + ".jpg");
                        fileEncoder = new JpegBitmapEncoder { QualityLevel = Settings.Default.JpegQuality };
                        break;
                    default:
                        _fname = Path.Combine(ApplicationManager.GetTempFolder(), fileName + ".png");
                        fileEncoder = new PngBitmapEncoder();
                        break;
                }

                // The encoder takes frames, not a bare BitmapSource; one frame gives a
                // single-image file.
                var frame = BitmapFrame.Create(picture);
                fileEncoder.Frames.Add(frame);

                // FileMode.Create overwrites any file with the same name, such as one left by an
                // earlier drag of the same title.
                using (var stream = new FileStream(_fname, FileMode.Create))
                {
                    fileEncoder.Save(stream);
                }
            }
            catch
            {
                // A failure after _fname was already assigned, for example during Save, still
                // resets it to null, so ImplementCommand never offers that partly written file.
                _fname = null;
            }
        }

        protected override void ImplementCommand()
        {
            var success = false;
            try
            {
                if (_fname != null)
                {
                    try
                    {
                        var data = new DataObject();
                        var paths = new StringCollection { _fname };
                        data.SetFileDropList(paths);
                        // DoDragDrop blocks until the user drops or cancels; offering only Copy
                        // lets the target copy the temp file but not move it.
                        var dragOpResult = DragDrop.DoDragDrop(Application.Current.MainWindow, data, DragDropEffects.Copy);
                        // None means the drag was cancelled or refused, so only an accepting
                        // target counts as success.
                        success = dragOpResult != DragDropEffects.None;
                    }
                    catch (Exception e)
                    {
                        // Drag errors are logged and not rethrown; the finally block still reports
                        // success as false.
                        LogManager.WriteExceptionToLog("DragMeCommand", e);
                    }
                }
            }
            finally
            {
                RaiseCommandFinished(new DragMeFinishedArgs(success));
            }
        }
    }
}
