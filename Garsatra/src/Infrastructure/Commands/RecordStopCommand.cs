/*
 * Stops the recording on the main thread; when nothing is recording, it does nothing.
 */
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Services.RecordVideo;

namespace Garsatra.Infrastructure.Commands;

public class RecordStopCommand : MainCommand
{
	protected override void ImplementCommand()
	{
		MainCommand.ExecuteInMainThread(RecordStop);
	}

	private static void RecordStop()
	{
		if (RecordVideo.GetInstance().IsRecording)
		{
			RecordVideo.GetInstance().StopRecordingCommand.Execute(null);
		}
	}
}
