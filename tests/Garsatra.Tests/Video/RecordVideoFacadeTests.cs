using System;
using System.IO;
using Garsatra.Infrastructure.Facades;
using ScreenRecorderLib;
using Xunit;

namespace Garsatra.Tests.Video
{
	public class RecordVideoFacadeTests
	{
		[Fact]
		public void StartPauseResumeStopFinishesTheFile()
		{
			var path = Path.Combine(Directory.CreateTempSubdirectory("garsatra-record").FullName, "Video.mp4");
			string completed = null;
			var facade = new RecordVideoFacade();

			// The options a recording is given; the other StartRecording reads them from the video
			// settings, which need WPF types.
			facade.StartRecording(path, new RecorderOptions(),
				(sender, e) => completed = facade.FilePath, (sender, e) => throw new Exception(e.Error));
			Assert.Equal(RecorderStatus.Recording, facade.Status);

			facade.PauseContinueRecording();
			Assert.Equal(RecorderStatus.Paused, facade.Status);

			facade.PauseContinueRecording();
			Assert.Equal(RecorderStatus.Recording, facade.Status);
			Assert.Null(facade.FilePath);

			facade.StopRecording();
			Assert.Equal(RecorderStatus.Idle, facade.Status);
			Assert.Equal(path, facade.FilePath);
			Assert.Equal(path, completed);
			Assert.True(File.Exists(path));
		}

		[Fact]
		public void AStopWithoutAStartDoesNothing()
		{
			var facade = new RecordVideoFacade();

			facade.StopRecording();
			facade.PauseContinueRecording();

			Assert.Equal(RecorderStatus.Idle, facade.Status);
			Assert.Null(facade.FilePath);
		}
	}
}
