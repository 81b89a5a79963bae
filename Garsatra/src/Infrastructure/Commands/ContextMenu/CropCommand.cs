/*
 * Starts a region screenshot after one timer tick and runs the chosen capture command through a
 * bitmap-processing decorator.
 */
using System;
using System.Windows.Forms;
using Garsatra.Services.Managers;
using Garsatra.Infrastructure.Entities;
using Garsatra.Properties;

namespace Garsatra.Infrastructure.Commands.ContextMenu
{
	/// <summary>
	/// Команда выделения области экрана и сохранения ее в картинку
	/// </summary>
	public class CropCommand : MenuCommand
	{
		public CropCommand()
		{
			InitTimer();
		}

		public override void Execute(object parameter)
		{
			// The tick handler removes itself and stops the timer, so each Execute leads to one
			// capture.
			timer.Tick += Delayed_CroppedShot;
			timer.Start();
		}

		private void Delayed_CroppedShot(object sender, EventArgs ea)
		{
			timer.Tick -= Delayed_CroppedShot;
			timer.Stop();
			CropCommandExecute();
		}

		public static void CropCommandExecute(bool isFrozen = false)
		{
			ShotCommand cmd;
			// The snipping mode setting picks the full or the light cropper; any other value falls
			// back to the full one, and isFrozen is passed through unchanged.
			switch (Properties.Settings.Default.SnippingToolMode)
			{
				case SnippingToolMode.Full:
					cmd = new CroppedShotCommand(isFrozen);
					break;
				case SnippingToolMode.Light:
					cmd = new LightCroppedShotCommand(isFrozen);
					break;
				default:
					cmd = new CroppedShotCommand(isFrozen);
					break;
			}

			var decorator = new ProcessBitmapDecorator(cmd);
			decorator.Execute();
		}
	}
}
