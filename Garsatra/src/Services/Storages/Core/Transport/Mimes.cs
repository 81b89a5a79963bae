using System.Collections.Generic;

namespace Garsatra.Services.Storages.Core.Transport
{
	/// <summary>The MIME type sent with an uploaded file, by its extension.</summary>
	public static class Mimes
	{
		private static readonly Dictionary<string, string> Types = new Dictionary<string, string>
		{
			{ ".png", "image/png" }, { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".gif", "image/gif" },
			{ ".bmp", "image/bmp" }, { ".webp", "image/webp" }, { ".tif", "image/tiff" }, { ".tiff", "image/tiff" },
			{ ".ico", "image/x-icon" }, { ".svg", "image/svg+xml" }, { ".mp4", "video/mp4" }, { ".mov", "video/quicktime" },
			{ ".avi", "video/x-msvideo" }, { ".mkv", "video/x-matroska" }, { ".webm", "video/webm" }, { ".mp3", "audio/mpeg" },
			{ ".wav", "audio/wav" }, { ".zip", "application/zip" }, { ".pdf", "application/pdf" }, { ".txt", "text/plain" }
		};

		/// <summary>Case is ignored; an unknown or missing extension gives application/octet-stream.</summary>
		public static string GetMimeType(string extension)
		{
			return extension != null && Types.TryGetValue(extension.ToLowerInvariant(), out var type) ? type : "application/octet-stream";
		}
	}
}
