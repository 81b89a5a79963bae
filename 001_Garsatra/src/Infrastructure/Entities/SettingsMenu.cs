namespace Garsatra.Infrastructure.Entities
{
	/// <summary>The settings window's pages.</summary>
	public enum SettingsMenu
	{
		General,
		Video,
		Accounts,
		Feedback
	}
}
