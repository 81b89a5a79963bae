/*
 * Overlay of capture controls laid over the preview. It has three control grids, and each Set
 * method leaves exactly one of them visible. Its buttons raise events for the owner to act on.
 * SetPictureReady stamps the title that the OK button later sends with PictureAccepted, so the
 * title is only set once the picture-ready controls have been shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Garsatra.Files;
using Garsatra.Managers.Language;

namespace Garsatra.Webcam.WPF_UI
{
    /// <summary>
    ///     Логика взаимодействия для ControlsWindow.xaml
    /// </summary>
    public partial class ControlsWindow
    {
        /// <summary>
        /// Built by SetPictureReady from the localized webcam file name and the moment the picture
        /// became ready; it is null until then.
        /// </summary>
        private FileTitle _title;

        public ControlsWindow()
        {
            InitializeComponent();
        }

        internal event SimpleEvent StartTimeout;

        protected virtual void OnStartTimeout()
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // subscriber list, even if a handler is removed in between; every On method here
            // follows the same pattern.
            var handler = StartTimeout;
            if (handler != null)
            {
                handler();
            }
        }

        internal event SimpleEvent CancelTimeout;

        protected virtual void OnCancelTimeout()
        {
            var handler = CancelTimeout;
            if (handler != null)
            {
                handler();
            }
        }

        internal event TitleDelegate PictureAccepted;

        protected virtual void OnPictureAccepted(FileTitle title)
        {
            var handler = PictureAccepted;
            if (handler != null)
            {
                handler(title);
            }
        }

        internal event SimpleEvent Retry;

        protected virtual void OnRetry()
        {
            var handler = Retry;
            if (handler != null)
            {
                handler();
            }
        }

        internal event SimpleEvent Failed;

        protected virtual void OnFailed()
        {
            var handler = Failed;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// Every Set method calls this first, so no two grids are ever visible at once.
        /// </summary>
        private void HideAll()
        {
            gridPictureReadyControls.Visibility = Visibility.Hidden;
            gridPreviewControls.Visibility = Visibility.Hidden;
            gridTimeoutControls.Visibility = Visibility.Hidden;
        }

        public void SetPreview()
        {
            HideAll();
            gridPreviewControls.Visibility = Visibility.Visible;
        }

        public void SetTimeout(int timeoutInMilliseconds)
        {
            HideAll();
            gridTimeoutControls.Visibility = Visibility.Visible;

            timer.Start();
        }

        public void SetPictureReady()
        {
            HideAll();
            gridPictureReadyControls.Visibility = Visibility.Visible;
            // The time comes from DateTime.Now when the picture-ready controls appear, not when OK
            // is pressed.
            _title = new FileTitle(LanguageManager.Instance.Webcam_Filename, DateTime.Now);
        }

        private void btnRetry_Click(object sender, EventArgs e)
        {
            OnRetry();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Sends the title stored by SetPictureReady.
            OnPictureAccepted(_title);
        }

        private void btnCancelTimeout_Click(object sender, EventArgs e)
        {
            OnCancelTimeout();
        }

        private void btnStartTimeout_Click(object sender, EventArgs e)
        {
            OnStartTimeout();
        }
    }
}
