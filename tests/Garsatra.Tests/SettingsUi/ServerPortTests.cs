using Garsatra.Infrastructure.Storages;
using Xunit;

namespace Garsatra.Tests.SettingsUi
{
	/// <summary>The port an account page binds: digits only, blank falls back to the protocol's port.</summary>
	public class ServerPortTests
	{
		[Fact]
		public void APortWithANonDigitIsRefusedAndABlankOneShowsTheDefault()
		{
			var ftp = new FtpStorage { Port = "2121" };
			ftp.Port = "21a";
			Assert.Equal("2121", ftp.Port);

			ftp.Port = "";
			Assert.Equal("21", ftp.Port);

			var sftp = new SFtpStorage();
			sftp.Port = "22:";
			Assert.Equal("22", sftp.Port);
			sftp.Port = "2222";
			Assert.Equal("2222", sftp.Port);
		}
	}
}
