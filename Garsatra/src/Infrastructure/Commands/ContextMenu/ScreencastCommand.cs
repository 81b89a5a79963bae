/*
 * Opens the video recording window from RecordVideo.GetInstance, passing an empty Rect.
 */
using System.Windows;
using Garsatra.Infrastructure.Commands.ContextMenu;
using Garsatra.Services.RecordVideo;

namespace Garsatra.Infrastructure.Commands.ContextMenu
{
	/// <summary>
	/// Команда, запускающая окно записи видео
	/// </summary>
	public class ScreencastCommand : MenuCommand
	{
		public override void Execute(object parameter)
		{
			var rv = RecordVideo.GetInstance();
			rv.ShowWindow(new Rect());
		}
	}
}
