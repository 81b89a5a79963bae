/*
 * Takes a full-screen shot after a five-second countdown. StartAction runs on the main thread and
 * starts a DispatcherTimer and a CountdownTimer window. If a countdown is already running, a new
 * call raises the static reset event instead, which restarts the running timer and window. When
 * the timer ticks, the screen is captured with the drop zone hidden and CommandFinished is raised.
 * The window's Abort event ends the countdown without a capture.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Garsatra.Commands;
using Garsatra.Helpers;
using Garsatra.Logger;
using Garsatra.Managers;
using Garsatra.Managers.Language;
using Garsatra.Properties;
using Garsatra.Screenshot;
using Garsatra.UI;
using Garsatra.UI.SnippingTool;

namespace Garsatra.CommonCommands
{
    public class FullShot10Command : ShotCommand
    {
        /// <summary>
        /// The lock object, flag and event are static, so all instances share one countdown.
        /// </summary>
        static readonly object marker = new object();
        static bool isActive = false;
        static event EventHandler reset;
        DispatcherTimer timer;

        CountdownTimer timerWindow;

        protected override void ImplementCommand()
        {
            try
            {
                MainCommand.ExecuteInMainThread(StartAction);
            }
            catch (Exception e)
            {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FailScreenshot);
                LogManager.WriteExceptionToLog("ImplementCommand", e, "");
            }
        }
        
        private void StartAction()
        {
            try
            {
                lock (marker)
                {
                    if (isActive)
                    {
                        // The running instance's ResetAction does the restart. This new instance
                        // creates no timer and never raises CommandFinished.
                        reset?.Invoke(this, EventArgs.Empty);
                    }
                    else
                    {
                        timer = new DispatcherTimer();
                        timer.Interval = new TimeSpan(0, 0, 5);
                        timer.Tick += Handle_Timer;
                        timer.Start();

                        timerWindow = new CountdownTimer(null, new Rect());
                        timerWindow.Show();
                        timerWindow.Start();
                        timerWindow.Abort += AbortCapture;

                        // Subscribing lets later instances reach this one through the static
                        // event. The handler is removed again on tick or abort.
                        reset += ResetAction;

                        isActive = true;
                    }
                }
            }
            catch (Exception e)
            {
                NotificationManager.ShowSimpleText(LanguageManager.Instance.Notify_FailScreenshot);
                LogManager.WriteExceptionToLog("StartAction", e, "");
            }
        }

        private void ResetAction(object sender, EventArgs ea)
        {
            lock (marker)
            {
                if (isActive)
                {
                    // Stopping and then starting again restarts the full five-second interval.
                    timer.Stop();
                    timer.Start();
                    timerWindow.Start();
                }
            }
        }

        private void Handle_Timer(object sender, EventArgs e)
        {
            lock (marker)
            {
                // The flag is cleared under the lock before the capture, so a call made during the
                // capture starts a new countdown.
                isActive = false;
                reset -= ResetAction;
                timer.Stop();
            }
            MainCommand.ExecuteInMainThread(Screenshot);
        }

        private void Screenshot()
        {
            try
            {
                // The countdown window is closed before the capture, and errors while closing it
                // are ignored.
                timerWindow.Hide();
                timerWindow.Close();
            }
            catch
            {
            }

            var isShowDropZone = Settings.Default.IsShowDropzone;
            // The drop-zone setting is turned off only for the capture and then set back to its
            // saved value.
            Settings.Default.IsShowDropzone = false;
            var bitmap = SnippingTool.CaptureFullWorkingArea(true);
            Settings.Default.IsShowDropzone = isShowDropZone;
            var filename = NameFormatter.FormatFileName(NativeHelper.GetForegroundWindowTitle(), NativeHelper.GetCenterWindowTitle());
            var args = new ScreenshotFinishedEventArgs(bitmap, filename);
            RaiseCommandFinished(args);
        }

        /// <summary>
        /// Ends the countdown under the lock and closes the window; no capture is taken and
        /// CommandFinished is not raised.
        /// </summary>
        private void AbortCapture(object sender, EventArgs args)
        {
            lock (marker)
            {
                isActive = false;
                reset -= ResetAction;
                timer.Stop();
            }

            try
            {
                timerWindow.Hide();
                timerWindow.Close();
            }
            catch
            { }
        }
    }
}
