using System;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Storages.Core;

namespace Garsatra.Services.Storages.Garsatra
{
	public class GarsatraUploadParameters : UploadParameters
	{
		public string FolderId { get; set; }

		/// <summary>
		/// Reported with the file_uploaded event.
		/// </summary>
		public bool IsMultipart { get; set; }

		/// <summary>
		/// While true, ProcessLinkFunc runs as soon as the server has created the file; the
		/// multipart upload clears it when the server gives no common id.
		/// </summary>
		public bool ProcOnUploadActionsBeforeUpload { get; set; }

		/// <summary>
		/// Takes the file's common id and the local path.
		/// </summary>
		public Func<string, string, Task> ProcessLinkFunc { get; set; }

		/// <summary>
		/// UploadManager's after-upload actions; takes the link and the link to share.
		/// </summary>
		public Func<string, string, Task> OnFileCreatedFunc { get; set; }

		/// <summary>
		/// Every GarsatraStorage reads the account from Properties.Garsatra, so a new one speaks
		/// for the stored entry.
		/// </summary>
		public GarsatraUploadParameters(string filePath) : base(filePath, new GarsatraStorage())
		{

		}

		public GarsatraUploadParameters(string filePath, string folderId) : this(filePath)
		{
			FolderId = folderId;
		}
	}
}
