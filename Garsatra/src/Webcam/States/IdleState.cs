/*
 * Idle webcam state: entering it unsubscribes from UI events, leaving it creates, subscribes and
 * opens the UI, and StartShooting switches to preview under the shared lock.
 */
namespace Garsatra.Webcam.States
{
	internal class IdleState : IWebcamState
	{
		private readonly WebCameraManager context;

		public IdleState(WebCameraManager theContext)
		{
			context = theContext;
		}

		public void Enter()
		{
			context.UnsubscribeFromUi();
		}

		public void Exit()
		{
			context.CreateUi();
			context.SubscribeToUi();
			context.Ui.Open();
		}

		public void StartShooting()
		{
			lock (context.ChangeLockMarker)
			{
                context.ChangeState(context.PreviewState);
            }
		}
	}
}
