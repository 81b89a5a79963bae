/*
 * Uploads one file path to an upload service. The constructors fix the uploader: a folder id or a
 * special share target forces the Garsatra uploader, and the path-only form takes the default
 * uploader. ImplementCommand then routes the upload by uploader type.
 */
using Garsatra.Dropzone;
using Garsatra.Services.Core;
using Garsatra.Services.Garsatra;

namespace Garsatra.Commands
{
	public class FileUploadCommand : MainCommand
	{
		private readonly string _folderId;
		private readonly string _path;
		private readonly SpecialShareTarget? _target;
		private readonly Uploader _uploader;

		public FileUploadCommand(string filePath, Uploader uploader)
		{
			_path = filePath;
			_uploader = uploader;
		}

		/// <summary>
		/// Chains to the two-argument constructor, so _uploader is always GarsatraUploader.Instance
		/// here.
		/// </summary>
		public FileUploadCommand(string filePath, string folderId) : this(filePath, GarsatraUploader.Instance)
		{
			_folderId = folderId;
		}

		public FileUploadCommand(string filePath, SpecialShareTarget target) : this(filePath, GarsatraUploader.Instance)
		{
			_target = target;
		}

		public FileUploadCommand(string filePath) : this(filePath, UploadManager.GetDefaultUploader())
		{
		}

		protected override void ImplementCommand()
		{
			if (_uploader is GarsatraUploader)
			{
				// A share target takes precedence over a folder id. With neither set, a null
				// folderId is passed.
				if (_target != null)
					UploadManager.UploadToGarsatra(GarsatraUploader.Instance, _path, (SpecialShareTarget)_target);
				else
					UploadManager.UploadToGarsatra(GarsatraUploader.Instance, _path, _folderId);
			}
			else if (_uploader != null)
			{
				UploadManager.Upload(_uploader, _path);
			}
			else
			{
				// Reached only when _uploader is null, for example when GetDefaultUploader
				// returned null.
				UploadManager.Upload( _path );
			}
		}
	}
}
