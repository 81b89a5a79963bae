namespace Garsatra.Infrastructure.Entities
{
	/// <summary>What is put on the clipboard once an upload has finished.</summary>
	public enum ActionAfterUpload
	{
		Idle,
		CopyUrlPage,
		CopyUrlImage,
		CopyImage
	}
}
