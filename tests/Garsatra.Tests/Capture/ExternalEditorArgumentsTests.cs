using Garsatra.Infrastructure.Commands;
using Xunit;

namespace Garsatra.Tests.Capture
{
	public class ExternalEditorArgumentsTests
	{
		[Fact]
		public void AQuotedEditorTakesTheImageAsItsArguments()
		{
			var start = RunInExternalEditorCommand.GetStartInfo("\"C:\\Program Files\\Paint\\paint.exe\" \"{0}\"", @"C:\Temp\shot 1.png");

			Assert.Equal(@"C:\Program Files\Paint\paint.exe", start.FileName);
			Assert.Equal("\"C:\\Temp\\shot 1.png\"", start.Arguments);
		}

		[Fact]
		public void ABareEditorSplitsAfterItsExe()
		{
			var start = RunInExternalEditorCommand.GetStartInfo(@"C:\Tools\edit.EXE /open {0}", @"C:\Temp\shot.png");

			Assert.Equal(@"C:\Tools\edit.EXE", start.FileName);
			Assert.Equal(@"/open C:\Temp\shot.png", start.Arguments);
		}

		[Fact]
		public void AnExeAloneStartsWithNoArgumentsAndAnythingElseGoesWhole()
		{
			var exeOnly = RunInExternalEditorCommand.GetStartInfo("\"C:\\Tools\\view.exe\"", @"C:\Temp\shot.png");
			Assert.Equal(@"C:\Tools\view.exe", exeOnly.FileName);
			Assert.Equal(string.Empty, exeOnly.Arguments);

			var other = RunInExternalEditorCommand.GetStartInfo("{0}", @"C:\Temp\shot.png");
			Assert.Equal(@"C:\Temp\shot.png", other.FileName);
			Assert.Equal(string.Empty, other.Arguments);
			Assert.True(other.UseShellExecute);
		}
	}
}
