namespace Garsatra.Infrastructure.Entities
{
	/// <summary>What the running instance does when the program is started a second time.</summary>
	public enum ActionOnSecondLaunch
	{
		ShowNotification,
		StartCrop,
		FullscreenShot
	}
}
