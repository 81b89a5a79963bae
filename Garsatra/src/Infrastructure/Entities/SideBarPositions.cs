namespace Garsatra.Infrastructure.Entities
{
	/// <summary>Side of the recording frame the tool panel sits on; the order is that of its combo box.</summary>
	public enum SideBarPositions
	{
		Top,
		Bottom,
		Left,
		Right
	}
}
