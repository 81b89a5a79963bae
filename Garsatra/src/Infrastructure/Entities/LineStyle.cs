namespace Garsatra.Infrastructure.Entities
{
	/// <summary>Line style of a drawn shape.</summary>
	public enum LineStyle
	{
		Solid,
		Dashed
	}
}
