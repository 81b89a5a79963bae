using Xunit;

namespace Garsatra.Tests
{
	public class CommandLineArgumentsTests
	{
		[Fact]
		public void KeysLoseTheirSlashAndCaseAndFlagsTakeNoValue()
		{
			var parameters = CommandLineArguments.Parse(new[] { "/UploadFile", @"C:\shots\a b.png", "/osrun", "/journal", "/resnap", "garsatra://x" });

			Assert.Equal(4, parameters.Count);
			Assert.Equal(@"C:\shots\a b.png", parameters["uploadfile"]);
			Assert.Equal("garsatra://x", parameters["resnap"]);
			Assert.True(parameters.ContainsKey("osrun"));
			Assert.True(parameters.ContainsKey("journal"));
		}

		[Fact]
		public void AFlagDoesNotSwallowAFollowingPath()
		{
			var parameters = CommandLineArguments.Parse(new[] { "/journal", @"C:\shots\a.png" });

			Assert.Equal(string.Empty, parameters["journal"]);
			Assert.Single(parameters);
		}

		[Fact]
		public void AnEmptyCommandLineGivesNoParameters()
		{
			Assert.Empty(CommandLineArguments.Parse(new string[0]));
		}
	}
}
