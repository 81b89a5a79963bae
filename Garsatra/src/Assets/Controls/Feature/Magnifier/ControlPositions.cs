namespace Garsatra.Assets.Controls.Feature.Magnifier
{
	/// <summary>Corner of the cursor the snipping tool's magnifier or hint sits at; None until placed.</summary>
	public enum ControlPositions
	{
		None,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}
}
