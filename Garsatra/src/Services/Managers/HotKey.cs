namespace Garsatra.Services.Managers
{
	/// <summary>
	/// Ids of the hotkeys registered on the main window; WM_HOTKEY brings the id back in wParam.
	/// </summary>
	public enum HotKey
	{
		KeyCropArea = 1,
		KeyCropFrozenArea,
		KeyCropAreaAndUpload,
		KeyCropFullscreen,
		KeyCropFullscreen10sec,
		KeyCropLastArea,
		KeyOpenEditor,
		KeyOpenFromClipboard,
		KeyShowHideDropZone,
		KeyAbort
	}
}
