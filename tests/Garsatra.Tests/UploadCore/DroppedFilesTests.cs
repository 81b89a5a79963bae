using System.Collections.Generic;
using System.IO;
using Garsatra.Infrastructure.Commands;
using Xunit;

namespace Garsatra.Tests.UploadCore
{
	/// <summary>
	/// The drop zone hands its dropped paths to an UploadTask, whose outputs FilesUploadCommand
	/// uploads once the zips are written.
	/// </summary>
	public class DroppedFilesTests
	{
		private static string NewFile(string folder = null)
		{
			var path = Path.Combine(folder ?? Path.GetTempPath(), Path.GetRandomFileName() + ".png");
			File.WriteAllBytes(path, new byte[] { 1 });
			return path;
		}

		[Fact]
		public void ADroppedFileIsUploadedAsItIs()
		{
			var file = NewFile();

			var task = new UploadTask(new List<string> { file });

			Assert.Equal(new[] { file }, task.OutputFilePaths);
			Assert.False(task.IsTemporary);
		}

		[Fact]
		public void ADroppedFolderIsUploadedAsATemporaryZip()
		{
			var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
			NewFile(folder);

			var task = new UploadTask(new List<string> { folder });

			Assert.Single(task.OutputFilePaths);
			Assert.Equal(".zip", Path.GetExtension(task.OutputFilePaths[0]));
			Assert.True(task.IsTemporary);
		}

		[Fact]
		public void SeveralDroppedFilesGoInOneZipOrEachAsItIs()
		{
			var files = new List<string> { NewFile(), NewFile() };

			var zipped = new UploadTask(files);
			var separate = new UploadTask(files, false);

			Assert.EndsWith(".zip", zipped.OutputFilePaths[0]);
			Assert.Null(zipped.OutputFilePaths[1]);
			Assert.Equal(files, separate.OutputFilePaths);
		}
	}
}
