namespace Garsatra.Infrastructure.Helpers
{
	public static class StringHelper
	{
		/// <summary>
		/// The extension without its dot: ".mp4" gives "mp4".
		/// </summary>
		public static string GetSimpleExtension(string extension)
		{
			return extension.TrimStart('.');
		}
	}
}
