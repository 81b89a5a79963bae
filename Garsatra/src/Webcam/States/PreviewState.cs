/*
 * Live-preview state: entering it switches the UI to preview, and a further start request only
 * activates the UI.
 */
namespace Garsatra.Webcam.States
{
	internal class PreviewState : IWebcamState
	{
		private readonly WebCameraManager context;

		public PreviewState(WebCameraManager theContext)
		{
			context = theContext;
		}

		public void Enter()
		{
			context.Ui.SetPreview();
		}

		public void Exit()
		{
		}

		public void StartShooting()
		{
			context.Ui.Activate();
		}
	}
}
