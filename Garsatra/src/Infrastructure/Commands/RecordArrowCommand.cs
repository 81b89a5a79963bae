/*
 * Fires the recorder's arrow tool on the main thread, only while a recording is running.
 */
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Services.RecordVideo;

namespace Garsatra.Infrastructure.Commands;

public class RecordArrowCommand : MainCommand
{
	protected override void ImplementCommand()
	{
		MainCommand.ExecuteInMainThread(RecordArrow);
	}

	private static void RecordArrow()
	{
		if (RecordVideo.GetInstance().IsRecording)
		{
			RecordVideo.GetInstance().ArrowToolCommand.Execute(null);
		}
	}
}
