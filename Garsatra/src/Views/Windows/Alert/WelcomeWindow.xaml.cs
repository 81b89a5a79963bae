/*
 * Shows a welcome slideshow whose slide language follows the interface culture. The constructor
 * turns six image resources into Image items in the SlidesList list box. A custom preview handler
 * controls how clicks select slides. Pressing the left button on the window drags it, and the
 * button handler closes it.
 */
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

            // The six slides of the interface language: the Russian ones when it is Russian,
            // otherwise the English ones.
            var slides = Strings.Culture?.TwoLetterISOLanguageName == "ru"
                ? new[] { Properties.Resources.welcome_ru_1, Properties.Resources.welcome_ru_2, Properties.Resources.welcome_ru_3, Properties.Resources.welcome_ru_4, Properties.Resources.welcome_ru_5, Properties.Resources.welcome_ru_6 }
                : new[] { Properties.Resources.welcome_eng_1, Properties.Resources.welcome_eng_2, Properties.Resources.welcome_eng_3, Properties.Resources.welcome_eng_4, Properties.Resources.welcome_eng_5, Properties.Resources.welcome_eng_6 };
            // Each resource is converted by MediaHelper.ToImageSource and wrapped in its own
            // Image, so the list always holds exactly six items.
            foreach (var slide in slides)
                SlidesList.Items.Add(new Image { Source = MediaHelper.ToImageSource(slide) });
        }

        private void PerMonitorDPIWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void ListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The clicked element may be nested inside an item, so ContainerFromElement walks up
            // to the ListBoxItem that holds it and selects that item directly.
            if (ItemsControl.ContainerFromElement(sender as ListBox, e.OriginalSource as DependencyObject) is ListBoxItem listBoxItem)
                listBoxItem.IsSelected = true;
            // Marking the event handled even when no item was hit stops the list box's default
            // mouse-down processing, so selection changes only through the line above.
            e.Handled = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The window is hidden first so it leaves the screen right away, before Close runs its
            // closing logic.
            Hide();
            Close();
        }
    }
}
