namespace Garsatra.Infrastructure.Entities
{
	/// <summary>Which cropping tool a crop starts.</summary>
	public enum SnippingToolMode
	{
		Full,
		Light,
		Native
	}
}
