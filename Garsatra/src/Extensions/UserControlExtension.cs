/*
 * Ties a settings PropertyChanged handler to the window that hosts a control: the handler is
 * subscribed once the window renders its content and removed when the window unloads.
 */
using System.ComponentModel;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;

namespace Garsatra.Extensions
{
    public static class UserControlExtension
    {
        public static void SubscribeAndUnsubscribeSettingsPropertyChanged<T>(this T control, ApplicationSettingsBase instance, PropertyChangedEventHandler handler) where T : ContentControl
        {
            // Declared before assignment so the lambda can remove itself, which limits the window
            // wiring to the first Loaded event.
            RoutedEventHandler loadedHandler = null;
            loadedHandler =
                (sender, args) =>
                {
                    control.Loaded -= loadedHandler;

                    Window parentCustomOptions = Window.GetWindow(control);
                    // A control that is not in a window gets no subscription at all.
                    if (parentCustomOptions != null)
                    {
                        parentCustomOptions.ContentRendered += (o, ea) => instance.PropertyChanged += handler;
                        parentCustomOptions.Unloaded += (o, ea) => instance.PropertyChanged -= handler;
                    }
                };
            control.Loaded += loadedHandler;
        }
    }
}
