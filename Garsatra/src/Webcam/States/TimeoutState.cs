/*
 * Countdown state: entering it shows a 3000 ms countdown in the UI and starts a one-shot timer
 * whose callback, under the shared lock, switches to the picture-ready state.
 */
using System.Threading;

namespace Garsatra.Webcam.States
{
	internal class TimeoutState : IWebcamState
	{
		private const int Timeout = 3000;
		private readonly WebCameraManager context;
        private Timer timer;

		public TimeoutState(WebCameraManager theContext)
		{
			context = theContext;
		}

		public void Enter()
		{
			context.Ui.SetTimeout(Timeout);
			CreateTimer();
		}

		public void Exit()
		{
			try
			{
                timer.Dispose();
			}
			catch
			{
			}
		}


		public void StartShooting()
		{
			context.Ui.Activate();
		}

		private void CreateTimer()
		{
            // A period of -1 means no repeat, so the callback runs once, 3000 ms later, on a
            // thread-pool thread.
            timer = new Timer(Timer_Tick, null, Timeout, -1);
		}

		private void Timer_Tick(object state)
		{
			lock (context.ChangeLockMarker)
			{
				context.ChangeState(context.PictureReadyState);
			}
		}
	}
}
