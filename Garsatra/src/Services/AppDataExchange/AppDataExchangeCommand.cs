namespace Garsatra.Services.AppDataExchange
{
	/// <summary>
	/// What a second instance asks the first one to do; sent as the message's wParam, so the values must not move.
	/// </summary>
	public enum AppDataExchangeCommand
	{
		CommandShowFirstInstanceMessage = 1,
		CommandReceiveAppResponse,
		CommandReceiveResnapResponse,
		CommandReceiveOpenWithResponse,
		CommandReceiveUploadFile,
		CommandReceiveUploadFolder,
		CommandCopyToClipboard,
		CommandOpenInExternalEditor
	}
}
