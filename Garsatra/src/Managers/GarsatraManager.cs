/*
 * Keeps the files and desktop shortcut used for privitix-games integration in step with the user's
 * settings. The static constructor subscribes to settings events, so any change to the language,
 * hotkey, output folder or file format regenerates the affected artifacts. Most artifacts are
 * written to a folder named after the application under LocalApplicationData: the banner images,
 * the format byte, the greeting text and the output path. The shortcut on the desktop is created
 * on request and renamed when the language changes. Each refresh method except RefreshMFGLink
 * catches its own exceptions and only logs them, so a failed write leaves the previous file in
 * place.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using System.Text;

using Garsatra.Games;
using Garsatra.Helpers;
using Garsatra.Managers.Language;
using Garsatra.Properties;
using Garsatra.UI.Controls;

using Garsatra.Logger;
using Garsatra.Entities.Settings;

namespace Garsatra.Managers
{    
    /// <summary>
    /// Класс-менеджер для интеграции с privitix-games
    /// </summary>
    public static class GarsatraManager
    {
        /// <summary>
        /// Имя файла в который сохраняется каталог для сохранения скриншотов.
        /// </summary>
        public const string SAVE_PATH_TO_GAME_SHOTS_FILE_NAME = "gamesave.pth";

        /// <summary>
        /// Статический конструктор. 
        /// В нем подписываемся на изменения настроек, для реагирования при необходимости
        /// </summary>
        static GarsatraManager()
        {
            Garsatra.Properties.Settings.Default.PropertyChanged += (obj, ea) =>
            {
                // mfg.fmt stores the format as a single byte, so only this file needs rewriting.
                if (ea.PropertyName == "FileFormatExtension")
                {
                    //если поменялось расширение для сохранения скриншотов MFG - перегенерируем файл для privitix-games;
                    RefreshSettingsForMFG();
                }

                // The banners contain localized text, so all four images are rendered again.
                if (ea.PropertyName == "Language")
                {
                    RefreshSavedPhrases();
                }
                
            };

            // SettingChanging fires before the new value is stored, so RefreshMFGLink can still
            // read the old language from the settings and the new one from the event.
            Garsatra.Properties.Settings.Default.SettingChanging += (obj, ea) =>
            {
                if (ea.SettingName == "Language")
                {
                    RefreshMFGLink((Dictionary)ea.NewValue);
                }
            };

            // The hotkey appears in the banner text, so changing it means re-rendering the
            // banners. Changing the output folder rewrites the path file that privitix-games reads.
            Garsatra.Properties.Settings.Default.PropertyChanged += (obj, ea) =>
            {
                if (ea.PropertyName == "Hotkey_MFG")
                {
                    // The hotkey is embedded in both the greeting banners and the greeting text in
                    // mfg.grt, so both are regenerated.
                    RefreshSavedPhrases();
                    RefreshSettingsForMFG();
                }

                if (ea.PropertyName == "MFG_OutputFolderPath")
                {
                    // The output folder is stored in the path file and is also part of the
                    // greeting text.
                    RefreshPathToGameShots();
                    RefreshSettingsForMFG();
                }
            };
        }

        /// <summary>
        /// Метод создаёт на рабочем столе ярлык для запуска privitix-games.
        /// </summary>
        internal static void CreateMFGLink()
        {            
            // The COM class with this CLSID is created late-bound, and its shortcut object is
            // driven through dynamic calls.
            Type t = Type.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8"));
            // The shortcut is named with the localized product name, which RefreshMFGLink later
            // relies on to find and rename it.
            string desktopDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), LanguageManager.Instance.MFG + ".lnk");
            dynamic shell = Activator.CreateInstance(t);
            try
            {
                // If this call throws, the outer catch logs the failure and only the shell object
                // is released.
                var lnk = shell.CreateShortcut(desktopDir);
                try
                {
                    lnk.TargetPath = Assembly.GetEntryAssembly().Location;
                    // The shortcut launches this same executable with this switch rather than a
                    // separate program.
                    lnk.Arguments = "/mgames";

                    string iconPath = MFGHelper.GetMFGIconPath();
                    // Without an icon path the shortcut keeps the default icon of its target.
                    if (!string.IsNullOrEmpty(iconPath))
                    {
                        lnk.IconLocation = iconPath;
                    }
                    
                    lnk.Save();
                }
                catch (Exception ex)
                {
                    LogManager.WriteExceptionToLog("CreateMFGLink", ex, "");
                }
                finally
                {
                    // Each COM object is released in its own finally, so the shortcut and the
                    // shell are freed even when Save fails.
                    Marshal.FinalReleaseComObject(lnk);
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("CreateMFGLink", ex, "");
            }
            finally
            {
                Marshal.FinalReleaseComObject(shell);
            }
        }

        /// <summary>
        /// Обновляет баннеры приветствия и сделанного снимка (BMP и PNG) для privitix-games
        /// </summary>
        internal static void RefreshSavedPhrases()
        {
            try
            {
                string pathToSettingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AssemblyHelper.GetAppName);
                // The banners are the first files written, so this call also creates the folder
                // that RefreshSettingsForMFG expects to exist.
                Directory.CreateDirectory(pathToSettingsFolder);

                string greetingsBMPFilePath = Path.Combine(pathToSettingsFolder, @"greeting.bmp");
                string takenBMPFilePath = Path.Combine(pathToSettingsFolder, @"taken.bmp");
                
                // The greeting template takes the hotkey as its only argument; the same text is
                // reused for the PNG banners below.
                string greetingText = string.Format(LanguageManager.Instance.Games_PressKeyToTakeShot, Garsatra.Properties.Settings.Default.Hotkey_MFG);
                BarRenderer brBMP = new BarRenderer(greetingText);
                brBMP.RenderMessage(greetingsBMPFilePath, BarRendererFormat.FormatBMP);

                string takenText = LanguageManager.Instance.Games_ShotTaken;
                BarRenderer brBMP2 = new BarRenderer(takenText);
                brBMP2.RenderMessage(takenBMPFilePath, BarRendererFormat.FormatBMP);


                string greetingsPNGFilePath = Path.Combine(pathToSettingsFolder, @"greeting.png");
                string takenPNGFilePath = Path.Combine(pathToSettingsFolder, @"taken.png");

                // Each image gets its own renderer instance. All four files share one try block,
                // so a failure stops the remaining files.
                BarRenderer brPNG = new BarRenderer(greetingText);
                brPNG.RenderMessage(greetingsPNGFilePath, BarRendererFormat.FormatPNG);
                
                BarRenderer brPNG2 = new BarRenderer(takenText);
                brPNG2.RenderMessage(takenPNGFilePath, BarRendererFormat.FormatPNG);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("GarsatraManager", "RefreshSavedPhrases", ex, "");
            }
        }

        /// <summary>
        /// перегенерация ярлыка запуска privitix games (чтобы был на нужном языке)
        /// </summary>
        private static void RefreshMFGLink(Dictionary dict)
        {
            // The language setting still holds the old value here, so this gives the current name
            // of the shortcut on the desktop.
            string PreviousMFGLocalizedName = LanguageManager.GetPhraseFromDictionary(Garsatra.Properties.Settings.Default.Language, Phrases.MFG);
            string desktopDir = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string previousMFGLinkPath = Path.Combine(desktopDir, PreviousMFGLocalizedName + ".lnk");
            // If there is no shortcut with the old name, nothing is created; only an existing
            // shortcut is renamed.
            if (System.IO.File.Exists(previousMFGLinkPath))
            {
                string MFGLocalizedName = LanguageManager.GetPhraseFromDictionary(dict, Phrases.MFG);
                string mfgLinkPath = Path.Combine(desktopDir, MFGLocalizedName + ".lnk");
                // Windows file names ignore case, so paths that differ only in case refer to the
                // same file and are left alone.
                if (string.Equals(previousMFGLinkPath, mfgLinkPath, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                // File.Move fails when the destination exists, so in that case the old shortcut is
                // deleted instead.
                if (System.IO.File.Exists(mfgLinkPath))
                {
                    System.IO.File.Delete(previousMFGLinkPath);
                }
                else
                {
                    System.IO.File.Move(previousMFGLinkPath, mfgLinkPath);
                }
            }
        }

        /// <summary>
        /// Обновление информации для privitix-games о формате сохранения скриншотов.
        /// </summary>
        internal static void RefreshSettingsForMFG()
        {
            try
            {
                string pathToSettingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AssemblyHelper.GetAppName);
                // This method does not create the folder. If no earlier refresh has created it,
                // the FileStream throws and the failure is only logged.
                string pathToFormatFile = Path.Combine(pathToSettingsFolder, "mfg.fmt");
                string pathToGreetingText = Path.Combine(pathToSettingsFolder, "mfg.grt");

                using (FileStream fs = new FileStream(pathToFormatFile, FileMode.Create))
                {
                    // The setting is stored as its numeric value cast to one byte. FileMode.Create
                    // truncates the file, so it always holds exactly that byte.
                    byte framegrabberFormat = (byte)Garsatra.Properties.Settings.Default.FileFormatExtension;
                    fs.WriteByte(framegrabberFormat);
                }

                using (FileStream fs = new FileStream(pathToGreetingText, FileMode.Create))
                {
                    // Placeholder {0} is the hotkey and {1} is the output folder.
                    // ShowPrivitixGamesInfo formats the same template.
                    string greetingText = string.Format(LanguageManager.Instance.Games_GreetingText, Garsatra.Properties.Settings.Default.Hotkey_MFG, Garsatra.Properties.Settings.Default.MFG_OutputFolderPath);
                    // The text is UTF-16 little-endian with no byte order mark and no terminator,
                    // so a reader must use the file length.
                    byte[] greetBytes = Encoding.Unicode.GetBytes(greetingText);
                    fs.Write(greetBytes, 0, greetBytes.Length);
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("GarsatraManager", "RefreshSettingsForMFG", ex, "");
            }
        }

        /// <summary>
        /// Функция сохранения пути для сохранения скриншотов privitix-games (чтобы было быстрее ;))
        /// </summary>
        internal static void RefreshPathToGameShots()
        {
            try
            {
                string pathToSettingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AssemblyHelper.GetAppName);

                //создаём папку (вдруг её нет)
                Directory.CreateDirectory(pathToSettingsFolder);


                //создаём файл
                using (FileStream fs = new FileStream(Path.Combine(pathToSettingsFolder, SAVE_PATH_TO_GAME_SHOTS_FILE_NAME), FileMode.Create))
                {
                    // For example, a folder of C:\Shots is 8 characters, which is 16 bytes; with
                    // the zero byte below, the file is 17 bytes.
                    byte[] pathBytes = Encoding.Unicode.GetBytes(Garsatra.Properties.Settings.Default.MFG_OutputFolderPath);
                    fs.Write(pathBytes, 0, pathBytes.Length);

                    //чтобы можно было считать строку
                    fs.WriteByte(0);
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("GarsatraManager", "RefreshPathToGameShots", ex, "");
            }
        }
        
        

        /// <summary>
        /// Информативное окошечко
        /// </summary>
        internal static void ShowPrivitixGamesInfo()
        {
            try
            {
                // Uses the same template and arguments as mfg.grt, so the dialog shows the text
                // that privitix-games receives.
                string infoText = string.Format(LanguageManager.Instance.Games_GreetingText, Garsatra.Properties.Settings.Default.Hotkey_MFG, Garsatra.Properties.Settings.Default.MFG_OutputFolderPath);

                string iconPath = MFGHelper.GetMFGIconPath();
                // Falls back to the standard application icon when the helper returns no icon
                // file.
                System.Drawing.Icon icon = !string.IsNullOrEmpty(iconPath) ? new System.Drawing.Icon(iconPath) : System.Drawing.SystemIcons.Application;

                // The setting name and the settings object are passed on to MessageBoxEx along
                // with the message.
                MessageBoxEx.Show(infoText, icon, System.Windows.MessageBoxButton.OK, "IsDoNotShowAgain_MFG", Garsatra.Properties.Settings.Default);
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("GarsatraManager", "ShowPrivitixGamesInfo", ex, "");
            }
        }
    }
}
