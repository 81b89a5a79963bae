using System;

namespace Garsatra.Services.Interfaces
{
	/// <summary>Shows the progress of each running upload, keyed by the upload's Guid.</summary>
	public interface IProgressBar
	{
		void SetProgress(Guid key, double? value, string text = null);

		void HideProgress(Guid key);
	}
}
