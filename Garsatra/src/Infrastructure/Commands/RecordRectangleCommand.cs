/*
 * Fires the recorder's rectangle tool on the main thread, only while a recording is running.
 */
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Services.RecordVideo;

namespace Garsatra.Infrastructure.Commands;

public class RecordRectangleCommand : MainCommand
{
	protected override void ImplementCommand()
	{
		MainCommand.ExecuteInMainThread(RecordRectangle);
	}

	private static void RecordRectangle()
	{
		if (RecordVideo.GetInstance().IsRecording)
		{
			RecordVideo.GetInstance().RectangleToolCommand.Execute(null);
		}
	}
}
