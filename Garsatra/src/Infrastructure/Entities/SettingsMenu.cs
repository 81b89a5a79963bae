namespace Garsatra.Infrastructure.Entities
{
	/// <summary>The settings window's pages.</summary>
	public enum SettingsMenu
	{
		General,
		Interface,
		Hotkeys,
		Editor,
		Video,
		Accounts,
		Advanced,
		Ai,
		Feedback
	}
}
