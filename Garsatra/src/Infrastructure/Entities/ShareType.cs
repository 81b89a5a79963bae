namespace Garsatra.Infrastructure.Entities
{
	/// <summary>Who can open the link of an uploaded file; the plan's number maps in this order.</summary>
	public enum ShareType
	{
		Public,
		Private
	}
}
