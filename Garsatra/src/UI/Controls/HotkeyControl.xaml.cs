/*
 * Lets the user pick a key combination by clicking a button image and then pressing keys, and
 * stores the result in the HotKey dependency property. A click first ends assignment in every
 * subscribed instance through the shared static StopAssignAction event. It then hooks the window's
 * PreviewKeyUp, so the next key release anywhere in the window is captured. On release the handler
 * builds a gesture from the live modifier state and the released key. It rejects modifier-only
 * releases and gestures already held by another settings property, and Escape cancels. The cross
 * image replaces the value with a fresh HotKeyGesture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Extensions;

namespace Garsatra.UI.Controls
{
    public partial class HotkeyControl : UserControl
    {
        /// <summary>
        /// Subscribing to the shared stop event waits for Loaded because Window.GetWindow returns
        /// null until the control sits in a window's tree.
        /// </summary>
        public HotkeyControl()
        {
            void LoadedHandler(object sender, RoutedEventArgs args)
            {
                // The handler removes itself, so a Loaded event raised again (for example, after
                // the control is re-added) does not subscribe StopAssign a second time.
                Loaded -= LoadedHandler;

                Window window = Window.GetWindow(this);
                // With no window the control never subscribes, so StopAnyAssigning will not reach
                // it.
                if (window == null) {
                    return;
                }

                // Adds this control to the static stop event at once: a settings page is built
                // only when shown, after the window's ContentRendered has already been raised.
                // The handler is removed again on Unloaded, so a closed window's controls stop
                // receiving it.
                StopAssignAction += StopAssign;
                window.Unloaded += (o, ea) => { StopAssignAction -= StopAssign; };
            }

            InitializeComponent();
            Loaded += LoadedHandler;
        }

        /// <summary>
        ///     Gets or sets the HotKey
        /// </summary>
        public HotKeyGesture HotKey {
            get => (HotKeyGesture) GetValue(HotKeyProperty);
            set => SetValue(HotKeyProperty, value);
        }

        /// <summary>
        ///     Get or sets if allowed to assign new values
        /// </summary>
        public bool IsAssignable {
            get => (bool) GetValue(IsAssignableProperty);
            set => SetValue(IsAssignableProperty, value);
        }

        public bool IsNullable {
            get => (bool) GetValue(IsNullableProperty);
            set => SetValue(IsNullableProperty, value);
        }

        public bool IsAssigning {
            get => (bool) GetValue(IsAssigningProperty);
            set {
                SetValue(IsAssigningProperty, value);
                // The static flag mirrors whichever instance last changed its own flag. It is
                // updated only through this CLR setter, so a SetValue call that bypasses the
                // setter leaves it unchanged.
                IsAnyAssigning = value;
            }
        }

        public static bool IsAnyAssigning {get; set;}

        /// <summary>
        /// Releasing a lone modifier is ignored, so assignment stays open until a non-modifier key
        /// goes up with the modifiers still held.
        /// </summary>
        private static readonly List<Key> DisabledKeys = new List<Key> {
            Key.LeftAlt,
            Key.LeftCtrl,
            Key.LeftShift,
            Key.RightAlt,
            Key.RightCtrl,
            Key.RightShift,
            Key.LWin,
            Key.RWin,
            Key.System
        };

        public static readonly DependencyProperty HotKeyProperty
            = DependencyProperty.Register("HotKey", typeof(HotKeyGesture), typeof(HotkeyControl));

        /// <summary>
        /// Defaults to true, so a button click starts assignment unless this is set to false.
        /// </summary>
        public static readonly DependencyProperty IsAssignableProperty
            = DependencyProperty.Register("IsAssignable", typeof(bool), typeof(HotkeyControl),
                new PropertyMetadata(true));

        public static readonly DependencyProperty IsNullableProperty
            = DependencyProperty.Register("IsNullable", typeof(bool), typeof(HotkeyControl),
                new PropertyMetadata(true));

        public static readonly DependencyProperty IsAssigningProperty
            = DependencyProperty.Register("IsAssigning", typeof(bool), typeof(HotkeyControl));

        /// <summary>
        /// A click counts only if both press and release happen over the same image; leaving the
        /// image clears the flag.
        /// </summary>
        private bool _canClickCross;
        private bool _canClickButton;

        /// <summary>
        /// Static and shared by all instances; raising it ends assignment in every control that
        /// subscribed on Loaded.
        /// </summary>
        private static event EventHandler StopAssignAction;

        public static void StopAnyAssigning()
        {
            StopAssignAction?.Invoke(null, EventArgs.Empty);
        }

        private void ImageCross_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _canClickCross = true;
        }

        private void ImageCross_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release without a press on this image, such as a drag that started elsewhere, does
            // nothing.
            if (!_canClickCross) {
                return;
            }

            // Assignment ends first, so a pending key release cannot overwrite the value that is
            // about to be cleared.
            StopAnyAssigning();
            HotKey = new HotKeyGesture();
            _canClickCross = false;
        }

        private void ImageCross_MouseLeave(object sender, MouseEventArgs e)
        {
            _canClickCross = false;
        }

        private void ImageButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _canClickButton = true;
        }

        private void ImageButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!_canClickButton) {
                return;
            }

            if (IsAssignable) {
                StartAssign();
            }

            _canClickButton = false;
        }

        private void ImageButton_MouseLeave(object sender, MouseEventArgs e)
        {
            _canClickButton = false;
        }

        private void StartAssign()
        {
            // This also stops this control if it is already assigning, so a repeated click does
            // not attach the key handler twice.
            StopAnyAssigning();

            // wire PreviewKeyUp hotkey assign event handler 
            Window window = Window.GetWindow(this);
            if (window != null) {
                window.PreviewKeyUp += HotkeyControl_OnPreviewKeyUp;
            }

            IsAssigning = true;
        }

        /// <summary>
        /// Serves both as the shared event's handler and as a direct call; removing a handler that
        /// is not attached has no effect.
        /// </summary>
        private void StopAssign(object sender, EventArgs e)
        {
            //unwire PreviewKeyUp hotkey assign event handler 
            Window window = Window.GetWindow(this);
            if (window != null) {
                window.PreviewKeyUp -= HotkeyControl_OnPreviewKeyUp;
            }

            IsAssigning = false;
        }

        private void HotkeyControl_OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            //eat input so assigning keys (like tab) don't cause UI navigation
            e.Handled = true;

            //get actual modifier keys (since e.g. alt could be substituted)
            ModifierKeys modifiers = ModifierKeys.None;
            // Modifiers come from the keyboard state at release time: holding Ctrl and releasing S
            // gives Ctrl+S.
            if (e.KeyboardDevice.IsKeyDown(Key.LeftAlt) ||
                e.KeyboardDevice.IsKeyDown(Key.RightAlt)) {
                modifiers |= ModifierKeys.Alt;
            }

            if (e.KeyboardDevice.IsKeyDown(Key.LeftCtrl) ||
                e.KeyboardDevice.IsKeyDown(Key.RightCtrl)) {
                modifiers |= ModifierKeys.Control;
            }

            if (e.KeyboardDevice.IsKeyDown(Key.LeftShift) ||
                e.KeyboardDevice.IsKeyDown(Key.RightShift)) {
                modifiers |= ModifierKeys.Shift;
            }

            //get actual key (since alt could result in a system key)
            Key key = (e.Key == Key.System ? e.SystemKey : e.Key);

            // Escape cancels and keeps the previous HotKey, so Escape itself can never be
            // assigned.
            if (key == Key.Escape)
            {
                StopAssign(sender, EventArgs.Empty);
                return;
            }

            //disable some keys which block usage of app with normal hotkeys
            if (DisabledKeys.Contains(key))
            {
                return;
            }

            var newHotKey = new HotKeyGesture(key, modifiers);

            // Reads every non-indexed property of every settings instance by reflection and keeps
            // those holding a HotKeyGesture. If another setting already uses the gesture, the key
            // is ignored and assignment stays active. A match equal to this control's current
            // HotKey is allowed: if this control already holds Ctrl+S, pressing Ctrl+S again is
            // accepted.
            if ((from instance in ApplicationSettingsBaseExtension.GetAllSettingsInstances()
                    let settings = instance.GetType().GetProperties()
                    from setting in settings
                    where setting.GetIndexParameters().Length == 0
                    select setting.GetValue(instance))
                .OfType<HotKeyGesture>()
                .Any(obj => obj == newHotKey && obj != HotKey))
            {
                return;
            }

            HotKey = newHotKey;
            StopAssign(sender, EventArgs.Empty);
        }
    }
}
