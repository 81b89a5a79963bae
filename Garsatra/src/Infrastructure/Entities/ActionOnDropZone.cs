namespace Garsatra.Infrastructure.Entities
{
	/// <summary>What the drop zone does with dropped files: upload them, or open one in the editor.</summary>
	public enum ActionOnDropZone
	{
		Upload,
		Editor
	}
}
