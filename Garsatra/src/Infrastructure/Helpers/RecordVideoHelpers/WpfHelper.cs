using System.Windows.Media;

namespace Garsatra.Helpers.RecordVideoHelpers
{
	public static class WpfHelper
	{
		/// <summary>
		/// Device pixels per WPF unit where the visual is shown: 1.5 at 144 DPI.
		/// </summary>
		public static double GetDpiForVisual(Visual visual)
		{
			return VisualTreeHelper.GetDpi(visual).PixelsPerDip;
		}
	}
}
