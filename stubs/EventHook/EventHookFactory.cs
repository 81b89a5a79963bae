// Stand-in for EventHook's global keyboard and mouse watchers: host input hooks are not installed, so no input arrives; Start and Stop only keep the state.
using System;

namespace EventHook
{
    public class EventHookFactory : IDisposable
    {
        private KeyboardWatcher _keyboardWatcher;
        private MouseWatcher _mouseWatcher;

        public KeyboardWatcher GetKeyboardWatcher()
        {
            return _keyboardWatcher ??= new KeyboardWatcher();
        }

        public MouseWatcher GetMouseWatcher()
        {
            return _mouseWatcher ??= new MouseWatcher();
        }

        public void Dispose()
        {
            _keyboardWatcher?.Stop();
            _mouseWatcher?.Stop();
        }
    }

    public class KeyboardWatcher
    {
        public event EventHandler<KeyInputEventArgs> OnKeyInput;

        internal bool IsRunning { get; private set; }

        public void Start()
        {
            IsRunning = true;
        }

        public void Stop()
        {
            IsRunning = false;
        }
    }

    public class MouseWatcher
    {
        public event EventHandler<MouseEventArgs> OnMouseInput;

        internal bool IsRunning { get; private set; }

        public void Start()
        {
            IsRunning = true;
        }

        public void Stop()
        {
            IsRunning = false;
        }
    }

    public class KeyInputEventArgs : EventArgs
    {
        public KeyData KeyData { get; internal set; }
    }

    public class KeyData
    {
        public KeyEvent EventType { get; internal set; }

        /// <summary>
        /// The key's name, e.g. "Space", "Escape", "Left", "C", "F4".
        /// </summary>
        public string Keyname { get; internal set; }
    }

    public enum KeyEvent
    {
        down,
        up
    }

    public class MouseEventArgs : EventArgs
    {
        public Hooks.MouseMessages Message { get; internal set; }

        /// <summary>
        /// The pointer position in screen pixels.
        /// </summary>
        public Hooks.Point Point { get; internal set; }
    }
}

namespace EventHook.Hooks
{
    /// <summary>
    /// The Windows mouse messages, by their message numbers.
    /// </summary>
    public enum MouseMessages
    {
        WM_MOUSEMOVE = 0x0200,
        WM_LBUTTONDOWN = 0x0201,
        WM_LBUTTONUP = 0x0202,
        WM_RBUTTONUP = 0x0205
    }

    public struct Point
    {
        public int x;
        public int y;
    }
}
