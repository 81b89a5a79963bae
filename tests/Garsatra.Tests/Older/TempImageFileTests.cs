using System.IO;
using Garsatra.Server;
using Xunit;

namespace Garsatra.Tests.Older
{
	public class TempImageFileTests
	{
		[Fact]
		public void TheBufferIsWrittenToATempPngAndDeletedOnDispose()
		{
			var buffer = new byte[] { 137, 80, 78, 71, 1, 2, 3 };
			string path;

			using (var file = new TempImageFile(buffer))
			{
				path = file.FilePath;
				Assert.Equal(".png", Path.GetExtension(path));
				Assert.Equal(buffer, File.ReadAllBytes(path));
				// No empty placeholder is left beside it.
				Assert.False(File.Exists(Path.ChangeExtension(path, null)));
			}

			Assert.False(File.Exists(path));
		}
	}
}
