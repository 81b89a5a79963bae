/*
 * Code-behind for a contact alert window that has its own title bar: pressing the left button on
 * the title bar drags the window, and the button handler closes it.
 */
using WpfScreenHelper;
using Garsatra.Infrastructure.Extensions;
using Garsatra.Infrastructure.Helpers;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Input;

namespace Garsatra.Views.Windows.Alert
{
    /// <summary>
    ///     Interaction logic for ContactUsWindow.xaml
    /// </summary>
    public partial class ContactUsWindow : Window
    {
        public ContactUsWindow()
        {
            InitializeComponent();
        }

        private void PART_TITLEBAR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove has to be called while the left mouse button is down, which is why it sits
            // in the MouseLeftButtonDown handler.
            DragMove();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
