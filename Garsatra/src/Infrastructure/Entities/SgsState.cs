namespace Garsatra.Infrastructure.Entities
{
	/// <summary>State of this device as last reported by the server.</summary>
	public enum SgsState
	{
		None,
		Banned,
		ForceUpdate,
		LoginRequired
	}
}
