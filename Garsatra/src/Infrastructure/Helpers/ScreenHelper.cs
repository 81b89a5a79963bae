using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using WpfScreenHelper;
using Point = System.Windows.Point;

namespace Garsatra.Infrastructure.Helpers
{
	/// <summary>
	/// Screen geometry for the capture overlays and the recording windows. Bounds are in physical pixels; the scale
	/// is the factor between pixels and WPF units.
	/// </summary>
	public static class ScreenHelper
	{
		/// <summary>The scale of the screen under the mouse, e.g. 1.5 at 144 DPI.</summary>
		public static double GetCurrentScale()
		{
			return WpfScreenHelper.Screen.FromPoint(MouseHelper.MousePosition).ScaleFactor;
		}

		/// <summary>The virtual screen: all monitors together.</summary>
		public static Rectangle GetScreenBounds()
		{
			return SystemInformation.VirtualScreen;
		}

		public static Rectangle GetScreenBoundsFromPoint(Point point)
		{
			return System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point((int)point.X, (int)point.Y)).Bounds;
		}

		/// <summary>Spreads the window over the virtual screen.</summary>
		public static void SetWindowBounds(Window window)
		{
			var bounds = GetScreenBounds();
			var scale = GetCurrentScale();
			window.Left = bounds.Left / scale;
			window.Top = bounds.Top / scale;
			window.Width = bounds.Width / scale;
			window.Height = bounds.Height / scale;
		}

		/// <summary>The screen with the given device name; the primary screen when none has it.</summary>
		public static WpfScreenHelper.Screen ScreenFromName(string deviceName)
		{
			var screens = WpfScreenHelper.Screen.AllScreens.ToList();
			return screens.FirstOrDefault(screen => screen.DeviceName == deviceName) ?? screens.First(screen => screen.Primary);
		}
	}
}
