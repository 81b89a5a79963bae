/*
 * Fires the recorder's pen tool on the main thread, only while a recording is running.
 */
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Services.RecordVideo;

namespace Garsatra.Infrastructure.Commands;

public class RecordPenCommand : MainCommand
{
	protected override void ImplementCommand()
	{
		MainCommand.ExecuteInMainThread(RecordPen);
	}

	private static void RecordPen()
	{
		if (RecordVideo.GetInstance().IsRecording)
		{
			RecordVideo.GetInstance().PenToolCommand.Execute(null);
		}
	}
}
