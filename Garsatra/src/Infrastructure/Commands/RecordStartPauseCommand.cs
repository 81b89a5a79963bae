/*
 * One key drives the recorder through its states on the main thread: if the recorder is closed, it
 * shows the window; while recording, it pauses or continues; when loaded but idle, it starts
 * recording.
 */
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Services.RecordVideo;

namespace Garsatra.Infrastructure.Commands;

public class RecordStartPauseCommand : MainCommand
{
	protected override void ImplementCommand()
	{
		MainCommand.ExecuteInMainThread(RecordStartPause);
	}

	private static void RecordStartPause()
	{
		if (!RecordVideo.GetInstance().Opened)
		{
			RecordVideo.GetInstance().ShowWindow();
		}
		else if (RecordVideo.GetInstance().IsRecording)
		{
			RecordVideo.GetInstance().PauseContinueRecordingExternalCommand.Execute(null);
		}
		else if (RecordVideo.GetInstance().Loaded)
		{
			RecordVideo.GetInstance().StartRecordCommand.Execute(null);
		}
	}
}
