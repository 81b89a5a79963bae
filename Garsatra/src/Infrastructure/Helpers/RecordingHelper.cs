using System;
using System.IO;

namespace Garsatra.Infrastructure.Helpers
{
	/// <summary>
	/// The folder screencasts are recorded into before the preview saves or uploads them.
	/// </summary>
	public static class RecordingHelper
	{
		/// <summary>
		/// Created when missing.
		/// </summary>
		public static string GetRecordFolder()
		{
			var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AssemblyHelper.GetAppName, "Records");
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>
		/// Deletes the recordings earlier sessions left behind; a file still in use or read-only is kept.
		/// </summary>
		public static void CleanRecordFolder()
		{
			foreach (var file in Directory.GetFiles(GetRecordFolder()))
			{
				try
				{
					File.Delete(file);
				}
				catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
				{
				}
			}
		}
	}
}
