namespace Garsatra.Infrastructure.Entities
{
	/// <summary>How much of the user's Google Drive the app asks to reach.</summary>
	public enum GoogleDriveAccess
	{
		Full,
		SingleFolder
	}
}
