using System;
using System.IO;
using System.Threading.Tasks;
using Garsatra.Infrastructure;
using Xunit;

namespace Garsatra.Tests.Video
{
	public class FfmpegWrapperTests
	{
		static void UseFfmpeg(string script)
		{
			var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"ffmpeg\ffmpeg.exe");
			File.WriteAllText(exe, script);
			File.SetUnixFileMode(exe, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
		}

		/// <summary>
		/// The wrapper runs "ffmpeg\ffmpeg.exe" beside the binaries; here that name is a script that
		/// writes the arguments it got, one a line, into the output file.
		/// </summary>
		[Fact]
		public async Task MpegToGifAsksForAPaletteGifThatLoops()
		{
			UseFfmpeg("#!/bin/sh\nfor a; do last=$a; done\nprintf '%s\\n' \"$@\" > \"$last\"\n");
			var folder = Directory.CreateTempSubdirectory("garsatra-gif").FullName;
			var input = Path.Combine(folder, "my video.mp4");
			var output = Path.Combine(folder, "my video.gif");

			await FfmpegWrapper.MpegToGif(input, output);

			Assert.Equal(new[]
			{
				"-y", "-i", input,
				"-vf", "fps = 30, split[s0][s1];[s0]palettegen[p];[s1][p]paletteuse",
				"-loop", "0", output
			}, File.ReadAllLines(output));
		}

		[Fact]
		public async Task AFailedConversionFailsTheCall()
		{
			UseFfmpeg("#!/bin/sh\nexit 1\n");
			var folder = Directory.CreateTempSubdirectory("garsatra-gif").FullName;

			await Assert.ThrowsAsync<InvalidOperationException>(() => FfmpegWrapper.MpegToGif(Path.Combine(folder, "a.mp4"), Path.Combine(folder, "a.gif")));
		}
	}
}
