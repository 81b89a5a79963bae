/*
 * Delays a full-screen capture behind a countdown. The first run starts a DispatcherTimer for the
 * configured number of seconds and shows a countdown window. While a countdown is active, each
 * further run raises the static Reset event, which restarts the running countdown instead of
 * starting a second one. The flag, the lock and the event are static and shared by all instances,
 * while the timer and window belong to the instance that started them. The timer tick or the
 * window's Abort clears the flag and unsubscribes; only the tick goes on to capture and raise the
 * finished event.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Services.SnippingTool;
using Garsatra.Views.Windows;

namespace Garsatra.Infrastructure.Commands;

public class FullShot10Command : ShotCommand
{
	/// <summary>
	/// Lock guarding _isActive and the Reset subscriptions across instances.
	/// </summary>
	private static readonly object Marker;

	/// <summary>
	/// True from the start of a countdown until its tick or abort.
	/// </summary>
	private static bool _isActive;

	private DispatcherTimer _timer;

	private CountdownTimerWindow _timerWindow;
	private static event EventHandler Reset;

	protected override void ImplementCommand()
	{
		try
		{
			MainCommand.ExecuteInMainThread(StartAction);
		}
		catch (Exception e)
		{
			NotificationManager.ShowSimpleText(Strings.Notify_FailScreenshot);
			LogManager.WriteExceptionToLog("ImplementCommand", e);
		}
	}

	private void StartAction()
	{
		try
		{
			lock (Marker)
			{
				if (_isActive)
				{
					// Restarts the countdown of the instance that is already active, not this one.
					FullShot10Command.Reset?.Invoke(this, EventArgs.Empty);
					return;
				}
				_timer = new DispatcherTimer
				{
					Interval = new TimeSpan(0, 0, Settings.Default.CountdownTimer_Seconds)
				};
				_timer.Tick += Handle_Timer;
				_timer.Start();
				_timerWindow = new CountdownTimerWindow();
				_timerWindow.Show();
				_timerWindow.Start();
				_timerWindow.Abort += AbortCapture;
				FullShot10Command.Reset += ResetAction;
				_isActive = true;
			}
		}
		catch (Exception e2)
		{
			NotificationManager.ShowSimpleText(Strings.Notify_FailScreenshot);
			LogManager.WriteExceptionToLog("StartAction", e2);
		}
	}

	private void ResetAction(object sender, EventArgs ea)
	{
		lock (Marker)
		{
			if (_isActive)
			{
				_timer.Stop();
				// Stop followed by Start makes the DispatcherTimer count the full interval again.
				_timer.Start();
				_timerWindow.Start();
			}
		}
	}

	private void Handle_Timer(object sender, EventArgs e)
	{
		lock (Marker)
		{
			_isActive = false;
			FullShot10Command.Reset -= ResetAction;
			// Stopped so that the timer fires only once per countdown.
			_timer.Stop();
		}
		MainCommand.ExecuteInMainThread(Screenshot);
	}

	private void Screenshot()
	{
		try
		{
			// The countdown window is removed before the capture; failures while closing it are
			// ignored.
			_timerWindow.Hide();
			_timerWindow.Close();
		}
		catch
		{
		}

		// The drop zone is hidden during capture and its setting restored afterwards, whether or
		// not the capture throws.
		var state = Settings.Default.IsShowDropzone;
		Settings.Default.IsShowDropzone = false;
		BitmapSource source;
		try
		{
			source = SnippingTool.CaptureFullWorkingArea();
		}
		finally
		{
			Settings.Default.IsShowDropzone = state;
		}
		string activeWindowTitle = NativeHelper.GetForegroundWindowTitle();
		string title = NameFormatterHelper.FormatFileName(activeWindowTitle, "Fullscreen");
		RaiseCommandFinished(new ScreenshotFinishedEventArgs(source, title));
	}

	private void AbortCapture(object sender, EventArgs args)
	{
		lock (Marker)
		{
			_isActive = false;
			FullShot10Command.Reset -= ResetAction;
			_timer.Stop();
		}
		try
		{
			_timerWindow.Hide();
			_timerWindow.Close();
		}
		catch
		{
		}
	}

	static FullShot10Command()
	{
		Marker = new object();
		_isActive = false;
	}
}
