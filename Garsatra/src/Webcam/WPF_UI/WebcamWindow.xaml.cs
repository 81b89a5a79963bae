/*
 * Hosts the capture preview. Handle exposes the window's Win32 handle so the native capture window
 * can be parented to it, and Closed is re-raised as WindowClosed for the owning interface.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Garsatra.Webcam;

namespace Garsatra.Webcam.WPF_UI
{
    public partial class WebcamWindow
    {
        public WebcamWindow()
        {
            InitializeComponent();
        }

        public IntPtr Handle
        {
            get
            {
                // The handle is zero until the window has been shown, so callers read it after
                // Show.
                var helper = new WindowInteropHelper(this);
                return helper.Handle;
            }
        }

        public event EventHandler WindowClosed;

        protected void OnWindowClosed()
        {
            if (WindowClosed != null)
            {
                WindowClosed(this, EventArgs.Empty);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            OnWindowClosed();
        }

        
    }
}
