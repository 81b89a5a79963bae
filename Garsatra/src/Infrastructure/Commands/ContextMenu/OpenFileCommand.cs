/*
 * Lets the user pick an image file and opens it in the editor; a failure is logged and shown to
 * the user as a notification.
 */
using System;
using System.Windows.Forms;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Managers;
using Garsatra.Services.Managers.Logger;
using Garsatra.Properties;

namespace Garsatra.Infrastructure.Commands.ContextMenu
{
	/// <summary>
	/// Открытие файла с устройства для редактирования
	/// </summary>
	public class OpenFileCommand : MenuCommand
	{
		public override void Execute(object parameter)
		{
			// The filter is made of label and pattern pairs; the first, "Images", combines all
			// four extensions.
			var ofd = new OpenFileDialog()
			{
				Filter = "Images|*.bmp;*.jpg;*.jpeg;*.png|" +
						 "BMP|*.bmp|" +
						 "JPEG|*.jpg;*.jpeg|" +
						 "PNG|*.png"
			};
			// Cancelling the dialog does nothing.
			if (ofd.ShowDialog() == DialogResult.OK)
			{
				try
				{
					new EditorOpenCommand(ofd.FileName).Execute();
				}
				catch (Exception ex)
				{
					LogManager.WriteExceptionToLog("OpenFileCommand", ex);
					NotificationManager.ShowSimpleText(Strings.Notify_FailOpen);
				}
			}
		}
	}
}
