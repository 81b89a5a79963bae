/*
 * Flips the webcam recording setting on the main thread, only while the recorder is open.
 */
using Garsatra.Infrastructure.Commands.Base;
using Garsatra.Properties;
using Garsatra.Services.RecordVideo;

namespace Garsatra.Infrastructure.Commands;

public class RecordWebcamCommand : MainCommand
{
	protected override void ImplementCommand()
	{
		MainCommand.ExecuteInMainThread(RecordWebcam);
	}

	private static void RecordWebcam()
	{
		if (RecordVideo.GetInstance().Opened)
		{
			Settings.Default.Record_Webcam = !Settings.Default.Record_Webcam;
		}
	}
}
