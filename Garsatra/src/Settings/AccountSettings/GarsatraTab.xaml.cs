using System.Windows;
using System.Windows.Controls;

namespace Garsatra.Settings.AccountSettings
{
    /// <summary>
    /// Interaction logic for GarsatraTab.xaml
    /// </summary>
    public partial class GarsatraTab : UserControl
    {
        /// <summary>
        /// There is no code-behind logic. Content comes only from XAML.
        /// </summary>
        public GarsatraTab()
        {
            InitializeComponent();
        }
    }
}
