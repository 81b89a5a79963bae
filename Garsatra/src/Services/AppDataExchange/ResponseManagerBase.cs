/*
 * Carries one line of text from one process to the main window. SaveResponse writes the line to a
 * file named by a random number in the exchange folder. PostResponse posts the command and that
 * number to the window handle stored by MainWindowManager. The receiver then calls ReadResponse
 * with the number to get the line and delete the file. The generic base gets the extension and
 * command from a new instance of T, so T needs a parameterless constructor.
 */
namespace Garsatra.Services.AppDataExchange
{
    using System;
    using System.IO;
    using System.Threading.Tasks;

    using Garsatra.Infrastructure.Helpers;

    public abstract class ResponseManagerBase
    {
        // Registered when a response is posted, so saving and reading a response need no window system.
        private static uint Message => NativeHelper.RegisterWindowMessage(AppDataExchangeConstant.AppMessageName);

        /// <summary>
        /// Returns a Task that has not started: nothing is posted until the caller starts it.
        /// lParam is zero for commands that have no response file.
        /// </summary>
        public static Task PostResponse(AppDataExchangeCommand cmd)
        {
            return new Task((() =>
            {
                ResponseManagerBase.PostResponse(new IntPtr((int)cmd), IntPtr.Zero);
            }));
        }

        /// <summary>
        /// PostMessage queues the message and returns without waiting for the window to handle it.
        /// </summary>
        protected static void PostResponse(IntPtr wParam, IntPtr lParam)
        {
            NativeHelper.PostMessage(MainWindowManager.GetMainWindowHandle(), Message, wParam, lParam);
        }
    }

    public abstract class ResponseManagerBase<T> : ResponseManagerBase where T : ResponseManagerBase<T>, new()
    {
        protected abstract string ProcessName { get; }

        protected abstract AppDataExchangeCommand Command { get; }

        public static string GetProcessName()
        {
            var instance = new T();
            return instance.ProcessName;
        }

        public static int SaveResponse(string line)
        {
            var randomizer = new Randomizer();
            // The number is both the file name and the lParam posted later; for example, 123 with
            // the resnap manager gives the file 123.resnap.
            var filename = randomizer.GetRandomNumber(int.MaxValue);
            SaveResponse(GetFilePath(filename), line);
            return filename;
        }

        public static string ReadResponse(int filename)
        {
            return ReadResponse(GetFilePath(filename));
        }
        
        public static Task PostResponse(int fileNumber)
        {
            return new Task((() =>
            {
                // The started task posts this manager's command with the file number as lParam;
                // SaveResponse must have written the file first.
                PostResponse(new IntPtr((int)GetCommand()), new IntPtr(fileNumber));
            }));
        }

        private static string GetFilePath(int filename)
        {
            return Path.Combine(AppDataExchangeConstant.PathToExchangeDirectory, $"{filename}.{GetProcessName()}");
        }

        private static AppDataExchangeCommand GetCommand()
        {
            var instance = new T();
            return instance.Command;
        }

        private static void SaveResponse(string filePath, string line)
        {
            using (var sw = new StreamWriter(filePath))
            {
                sw.WriteLine(line);
            }
        }

        private static string ReadResponse(string filePath)
        {
            var result = "";
            try
            {
                using (var sr = new StreamReader(filePath))
                {
                    // Only the first line is returned; the file is deleted only after a successful
                    // read. A missing or locked file yields the empty string, and an empty file
                    // yields null.
                    result = sr.ReadLine();
                }
                
                File.Delete(filePath);
            }
            catch
            {
                // ignored
            }

            return result;
        }
    }
}
