/*
 * Saves a captured image or copies a recorded file into an output folder. Both SaveFile overloads
 * first make sure the folder exists, creating it if needed, then join folder and file name and
 * pass the result to a FileSaver subclass. Save is called without overwrite, so an existing name
 * gets a numbered suffix. Every failure is logged and returned as false instead of being thrown.
 */
using Garsatra.Infrastructure.Entities;
using Garsatra.Properties;
using Garsatra.Services.Managers.Logger;
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace Garsatra.Services.Files
{
    public static class AutoSaveFile
    {
        public static bool SaveFile(BitmapSource source, string fileName, string outputFolder)
        {
            try
            {
                FileSaver imageWriter;

                // An empty or null folder throws only so that it reaches the outer catch, so the
                // caller just gets false and a log entry.
                if (string.IsNullOrEmpty(outputFolder))
                    throw new ArgumentNullException(nameof(outputFolder));

                if (!Directory.Exists(outputFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(outputFolder);
                    }
                    catch (Exception)
                    {
                        // Any failure to create the folder is replaced by an ArgumentException
                        // with the localized message. The original exception is dropped, and the
                        // outer catch logs this replacement.
                        throw new ArgumentException(Strings.Notify_FolderDoesntExist, nameof(outputFolder));
                    }
                }

                // Jpg selects JPGfileSaver, and every other setting value falls back to
                // PNGfileSaver.
                if (Settings.Default.FileFormatExtension != FileFormatExtension.Jpg)
                {
                    imageWriter = new PNGfileSaver();
                }
                else
                {
                    imageWriter = new JPGfileSaver();
                }

                var outputFilePath = Path.Combine(outputFolder, fileName);

                return imageWriter.Save(source, outputFilePath);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Copies the existing file at currentFilePath instead of encoding pixels. VideoFileSaver
        /// picks the extension from the recording setting.
        /// </summary>
        public static bool SaveFile(string currentFilePath, string fileName, string outputFolder)
        {
            try
            {
                if (string.IsNullOrEmpty(outputFolder))
                    throw new ArgumentNullException(nameof(outputFolder));

                if (!Directory.Exists(outputFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(outputFolder);
                    }
                    catch (Exception)
                    {
                        throw new ArgumentException(Strings.Notify_FolderDoesntExist, nameof(outputFolder));
                    }
                }

                var outputFilePath = Path.Combine(outputFolder, fileName);
                var imageWriter = new VideoFileSaver();
                return imageWriter.Save(currentFilePath, outputFilePath);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(ex);
                return false;
            }
        }
    }
}
