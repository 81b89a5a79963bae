namespace Garsatra.Infrastructure.Entities
{
	/// <summary>What is done with a screenshot once it is taken.</summary>
	public enum ActionAfterScreenShot
	{
		OpenGarsatraEditor,
		SaveScreenShot,
		UploadScreenShot,
		OpenExternalEditor
	}
}
