using System.IO;
using Garsatra.Games;
using Garsatra.Infrastructure.Helpers;
using Xunit;

namespace Garsatra.Tests.Older
{
	public class MFGHelperTests
	{
		/// <summary>
		/// The games executable is looked for in the "mfg" folder beside the app, its icon beside the
		/// app itself; a missing file gives an empty path.
		/// </summary>
		[Fact]
		public void FindsTheGamesFilesBesideTheApp()
		{
			var appFolder = Path.GetDirectoryName(AssemblyHelper.GetPathToDll);
			var exe = Path.Combine(appFolder, "mfg", "msnapgames.exe");
			var icon = Path.Combine(appFolder, "msnapgames.ico");
			Directory.CreateDirectory(Path.GetDirectoryName(exe));
			File.Delete(exe);
			File.Delete(icon);

			Assert.Equal(string.Empty, MFGHelper.GetMFGExePath());
			Assert.Equal(string.Empty, MFGHelper.GetMFGIconPath());

			File.WriteAllText(exe, string.Empty);
			File.WriteAllText(icon, string.Empty);
			try
			{
				Assert.Equal(exe, MFGHelper.GetMFGExePath());
				Assert.Equal(icon, MFGHelper.GetMFGIconPath());
			}
			finally
			{
				File.Delete(exe);
				File.Delete(icon);
			}
		}
	}
}
