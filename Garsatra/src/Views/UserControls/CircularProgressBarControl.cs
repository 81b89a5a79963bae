using System.Windows.Controls;

namespace Garsatra.Views.UserControls
{
    /// <summary>
    /// Ring behind the drop zone's progress arc; the window draws the arc itself.
    /// </summary>
    public class CircularProgressBarControl : UserControl
    {
    }
}
