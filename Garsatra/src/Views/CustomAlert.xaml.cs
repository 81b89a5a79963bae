/*
 * Code-behind for a user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace Garsatra.Views
{
    public partial class CustomAlert : UserControl
    {
        public CustomAlert()
        {
            InitializeComponent();
        }
    }
}
