namespace Garsatra.Infrastructure.Entities
{
	/// <summary>Image format for saved screenshots.</summary>
	public enum FileFormatExtension
	{
		Png,
		Jpg
	}
}
