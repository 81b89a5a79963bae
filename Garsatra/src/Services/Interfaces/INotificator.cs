using System;

namespace Garsatra.Services.Interfaces
{
	/// <summary>Shows the program's pop-up notifications.</summary>
	public interface INotificator
	{
		void ShowSimpleText(string text, string title = null, int timeout = 3000, Action clickAction = null, string imageUri = null);

		void ShowUploadResult(string text, string title = null, int timeout = 3000, string url = null);
	}
}
