/*
 * Shows the captured still image in the UI when entered, reading it from a bitmap in the app's
 * local-data Temp folder; a further start request only activates the UI.
 */
using System;
using System.IO;
using Garsatra.Helpers;

namespace Garsatra.Webcam.States
{
	internal class PictureReadyState : IWebcamState
	{
		private readonly WebCameraManager context;

		public PictureReadyState(WebCameraManager theContext)
		{
			context = theContext;
		}

		private string TemporaryWebcamImagePath
		{
			get
			{
				// If any step below throws, such as creating the Temp folder, the bare file name
				// is used, which resolves against the current directory.
				var tempWebcamImagePath = "webctmp.bmp";

				try
				{
					string appDir = Path.Combine(
						Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
						AssemblyHelper.GetAppName
					);

					string dirTemp = Path.Combine(appDir, "Temp");

					if (!Directory.Exists(dirTemp))
					{
						Directory.CreateDirectory(dirTemp);
					}

					tempWebcamImagePath = Path.Combine(dirTemp, "webctmp.bmp");
				}
				catch
				{
					tempWebcamImagePath = "webctmp.bmp";
				}

				return tempWebcamImagePath;
			}
		}

		public void Enter()
		{
			context.Ui.SetStillPicture(TemporaryWebcamImagePath);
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
