namespace Garsatra.Infrastructure.Entities
{
	/// <summary>Which captures are saved to the autosave folder.</summary>
	public enum AutosaveChoice
	{
		None,
		Screenshots,
		Videos,
		All
	}
}
