namespace Garsatra.Infrastructure.Entities
{
	/// <summary>Corner of the cursor an overlay popup is placed at; None hides it.</summary>
	public enum MouseMarginPositions
	{
		None,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}
}
