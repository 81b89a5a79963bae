using WpfScreenHelper;
using Garsatra.Infrastructure.Extensions;
using Microsoft.Win32;
using Garsatra.Infrastructure.Helpers;
using Garsatra.Properties;
using Garsatra.Services.Managers;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Garsatra.Views.Windows.Alert
{
    /// <summary>
    /// Interaction logic for WelcomeWindow.xaml
    /// </summary>
    public partial class WelcomeWindow : Window
    {
        public WelcomeWindow()
        {
            InitializeComponent();
        }

        private void PerMonitorDPIWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void ListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The item under the pointer is selected by hand and the press marked handled, so the
            // ListBox's own mouse handling never runs; a press outside any item selects nothing.
            if (ItemsControl.ContainerFromElement(sender as ListBox, e.OriginalSource as DependencyObject) is ListBoxItem listBoxItem)
                listBoxItem.IsSelected = true;
            e.Handled = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Hidden first, so the window leaves the screen before closing runs.
            Hide();
            Close();
        }
    }
}
