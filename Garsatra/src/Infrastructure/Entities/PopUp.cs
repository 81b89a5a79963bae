namespace Garsatra.Infrastructure.Entities
{
	/// <summary>The pop-up shown over the settings window, if any.</summary>
	public enum PopUp
	{
		Nothing,
		SelectService,
		SFTPPassword,
		ExternalEditor,
		GoogleDriveAccess
	}
}
