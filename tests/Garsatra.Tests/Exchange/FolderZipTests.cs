using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Helpers;
using Xunit;

namespace Garsatra.Tests.Exchange
{
	public class FolderZipTests
	{
		[Fact]
		public async Task AFolderIsZippedWithItsNameAsTheTopEntry()
		{
			var folder = Directory.CreateTempSubdirectory("garsatra-folder").FullName;
			Directory.CreateDirectory(Path.Combine(folder, "sub"));
			File.WriteAllText(Path.Combine(folder, "a.txt"), "first");
			File.WriteAllText(Path.Combine(folder, "sub", "b.txt"), "second");
			var name = Path.GetFileName(folder);

			// The same two steps SystemFolderUploadCommand takes before the upload.
			var zipPath = ZipFileHelper.GetZipPath();
			await ZipFileHelper.CreateZipArchiveAsync(folder, zipPath);

			try
			{
				using (var archive = ZipFile.OpenRead(zipPath))
				{
					var files = archive.Entries.Where(e => e.Name != "").ToDictionary(e => e.FullName.Replace('\\', '/'));
					Assert.Equal(new[] { $"{name}/a.txt", $"{name}/sub/b.txt" }, files.Keys.OrderBy(k => k));
					using (var reader = new StreamReader(files[$"{name}/sub/b.txt"].Open()))
					{
						Assert.Equal("second", reader.ReadToEnd());
					}
				}
			}
			finally
			{
				File.Delete(zipPath);
				Directory.Delete(folder, true);
			}
		}
	}
}
