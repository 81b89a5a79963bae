namespace Garsatra.Infrastructure.Entities
{
	/// <summary>How the recording tool panel is shown; the order is that of its combo box.</summary>
	public enum SideBarStates
	{
		Pinned,
		Floated,
		Hidden
	}
}
