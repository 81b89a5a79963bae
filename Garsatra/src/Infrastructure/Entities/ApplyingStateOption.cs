namespace Garsatra.Infrastructure.Entities
{
	/// <summary>Where applying a promo code stands, as shown on the accounts page.</summary>
	public enum ApplyingStateOption
	{
		Idle,
		Error,
		Complete
	}
}
