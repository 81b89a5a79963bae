using System;
using System.IO;
using Garsatra.Services.Files;
using Xunit;

namespace Garsatra.Tests.Capture
{
	/// <summary>
	/// SaveCommand itself holds a BitmapSource and opens a WinForms dialog; these go through the savers it picks:
	/// a path ending in .jpg or .jpeg takes the JPEG saver, any other the PNG saver.
	/// </summary>
	public class SaveFormatTests
	{
		[Fact]
		public void EachSaverKeepsItsOwnExtensionsAndAddsItsOwnToOthers()
		{
			var folder = Path.Combine(Path.GetTempPath(), "garsatra-save-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				var source = Path.Combine(folder, "source.bin");
				File.WriteAllText(source, "image");

				Assert.True(new JPGfileSaver().Save(source: source, filePath: Path.Combine(folder, "photo.JPEG")));
				Assert.True(new JPGfileSaver().Save(source: source, filePath: Path.Combine(folder, "shot.png")));
				Assert.True(new PNGfileSaver().Save(source: source, filePath: Path.Combine(folder, "shot.jpg")));
				Assert.True(new PNGfileSaver().Save(source: source, filePath: Path.Combine(folder, "page.PNG")));

				Assert.True(File.Exists(Path.Combine(folder, "photo.JPEG")));
				Assert.True(File.Exists(Path.Combine(folder, "shot.png.jpg")));
				Assert.True(File.Exists(Path.Combine(folder, "shot.jpg.png")));
				Assert.True(File.Exists(Path.Combine(folder, "page.PNG")));
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void OverridingReplacesTheFileInsteadOfNumberingIt()
		{
			var folder = Path.Combine(Path.GetTempPath(), "garsatra-save-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				var source = Path.Combine(folder, "source.bin");
				File.WriteAllText(source, "first");
				Assert.True(new PNGfileSaver().Save(source: source, filePath: Path.Combine(folder, "last"), isOverride: true));
				File.WriteAllText(source, "second");
				Assert.True(new PNGfileSaver().Save(source: source, filePath: Path.Combine(folder, "last"), isOverride: true));

				Assert.Equal("second", File.ReadAllText(Path.Combine(folder, "last.png")));
				Assert.False(File.Exists(Path.Combine(folder, "last (1).png")));
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}
}
