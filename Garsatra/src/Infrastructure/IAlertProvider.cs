namespace Garsatra.Infrastructure
{
	/// <summary>Shows an alert built by AlertParametersBuilder.</summary>
	public interface IAlertProvider
	{
		void Show(AlertParameters parameters);

		void ShowDialog(AlertParameters parameters);
	}

	/// <summary>The one optional element an alert may show besides its buttons.</summary>
	public enum ExtraElement
	{
		None,
		Button,
		Checkbox
	}

	/// <summary>The alert's button the user clicked; Accept is 0.</summary>
	public enum ButtonType
	{
		Accept,
		Cancel,
		Extra
	}
}
