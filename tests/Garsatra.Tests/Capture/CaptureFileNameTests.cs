using System;
using System.IO;
using System.Text.RegularExpressions;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Services.Files;
using Xunit;

namespace Garsatra.Tests.Capture
{
	public class CaptureFileNameTests
	{
		private const string Stamp = @"\d{4}-\d{2}-\d{2} \d{2}-\d{2}-\d{2}";

		[Fact]
		public void ACaptureIsNamedAfterItsWindowAndTheTime()
		{
			Assert.Matches(new Regex("^Notepad " + Stamp + "$"), NameFormatterHelper.FormatFileName(" Notepad "));
			Assert.Matches(new Regex("^Fullscreen " + Stamp + "$"), NameFormatterHelper.FormatFileName("  ", "Fullscreen"));
			Assert.Matches(new Regex("^" + Stamp + "$"), NameFormatterHelper.FormatFileName(null));
		}

		[Fact]
		public void ATitleLosesCharactersFileNamesCannotHoldAndIsCut()
		{
			Assert.Equal("a_b_c", NameFormatterHelper.CorrectInvalidCharactersAndLength("a/b\0c"));
			Assert.Equal(new string('x', 50), NameFormatterHelper.CorrectInvalidCharactersAndLength(new string('x', 80), 50));
			Assert.Equal(string.Empty, NameFormatterHelper.CorrectInvalidCharactersAndLength(null));
		}

		[Fact]
		public void ASavedCaptureGetsItsExtensionAndAFreeName()
		{
			var folder = Path.Combine(Path.GetTempPath(), "garsatra-capture-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				var source = Path.Combine(folder, "source.bin");
				File.WriteAllText(source, "image");
				var name = NameFormatterHelper.CorrectInvalidCharactersAndLength("Doc/1");

				Assert.True(new PNGfileSaver().Save(source: source, filePath: Path.Combine(folder, name)));
				Assert.True(new PNGfileSaver().Save(source: source, filePath: Path.Combine(folder, name)));
				Assert.True(new PNGfileSaver().Save(source: source, filePath: Path.Combine(folder, name)));
				Assert.True(File.Exists(Path.Combine(folder, "Doc_1.png")));
				Assert.True(File.Exists(Path.Combine(folder, "Doc_1 (1).png")));
				Assert.True(File.Exists(Path.Combine(folder, "Doc_1 (2).png")));
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}
}
