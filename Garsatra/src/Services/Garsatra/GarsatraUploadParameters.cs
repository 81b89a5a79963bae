using Garsatra.Services.Core;

namespace Garsatra.Services.Garsatra
{
	public class GarsatraUploadParameters : UploadParameters
	{
		public string FolderId { get; set; }

		public GarsatraUploadParameters(string filePath) : base(filePath)
		{

		}

		public GarsatraUploadParameters(string filePath, string folderId) : this(filePath)
		{
			FolderId = folderId;
		}
	}
}
