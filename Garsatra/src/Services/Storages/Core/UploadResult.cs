/*
 * Defines the uploader outcomes that UploadManager.Upload tells apart by type: cancel shows a
 * notice, fail reports Description and Code, and success supplies URLs.
 */
namespace Garsatra.Services.Storages.Core
{
	public abstract class UploadResult
	{
	}

	public class UploadSuccessResult : UploadResult
	{
		public string Url { get; }
		public string UrlShare { get; }

		/// <summary>
		/// UrlShare defaults to Url, so share-link steps get the direct URL.
		/// </summary>
		public UploadSuccessResult(string url)
		{
			Url = url;
			UrlShare = url;
		}

		public UploadSuccessResult(string url, string urlShare)
		{
			Url = url;
			UrlShare = urlShare;
		}
	}

	public class UploadFailResult : UploadResult
	{
		public UploadFailResult() { }

		public UploadFailResult(int code, string description = "")
		{
			Code = code;
			Description = description;
		}

		public string Description { get; set; }
		public int Code { get; set; }
	}

	public class UploadCanceledResult : UploadResult
	{
		public UploadCanceledResult() { }

		public UploadCanceledResult(string description = "")
		{
			Description = description;
		}

		public string Description { get; set; }
	}
}
