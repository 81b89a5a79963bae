using Garsatra.Infrastructure.Entities;
using Garsatra.Native;
using Garsatra.Properties;

namespace Garsatra.Infrastructure.Helpers
{
	/// <summary>
	/// Gives the native editor the file format setting: 0 for PNG, 1 for JPG.
	/// </summary>
	public class GarsatraFormatIndexRetriever : IFormatIndexRetriever
	{
		public int GetFormatIndex()
		{
			return Settings.Default.FileFormatExtension == FileFormatExtension.Jpg ? 1 : 0;
		}
	}
}
