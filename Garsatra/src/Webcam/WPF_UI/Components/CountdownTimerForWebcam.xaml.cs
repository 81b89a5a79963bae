/*
 * User control whose Start plays the "animation" storyboard from its root element's resources, and
 * does nothing if that resource is not a Storyboard.
 */
using System.Windows.Controls;

namespace Garsatra.Webcam.WPF_UI.Components
{
	public partial class CountdownTimerForWebcam : UserControl
	{
		public CountdownTimerForWebcam()
		{
			InitializeComponent();
		}

		public void Start()
		{
			var sb = root.FindResource("animation") as System.Windows.Media.Animation.Storyboard;

			if (sb != null)
			{
				sb.Begin();
			}
		}
	}
}
