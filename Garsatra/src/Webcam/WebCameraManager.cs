/*
 * Single shared state machine for webcam shooting, with four states (idle, preview, timeout and
 * picture ready) that are created once and each given this manager. ChangeState applies only the
 * transitions listed in its table, calling Exit on the old state and Enter on the new one, and
 * ignores any other request. Handlers subscribed to the UI map its events to transitions under
 * ChangeLockMarker, and an accepted picture goes to the editor after the UI closes. CreateUi must
 * come before SubscribeToUi, because both subscribe methods dereference Ui.
 */
using System.Windows;
using Garsatra.Commands;
using Garsatra.Files;
using Garsatra.Helpers.Measure;
using Garsatra.Logger;
using Garsatra.Webcam.States;
using Garsatra.Webcam.WPF_UI;

namespace Garsatra.Webcam
{
    internal class WebCameraManager
    {
        public static readonly WebCameraManager Instance = new WebCameraManager();
        /// <summary>
        /// The handlers take this lock around each ChangeState call, so transitions triggered by
        /// different events do not interleave.
        /// </summary>
        public object ChangeLockMarker;
        public WpfInterface Ui;

        private WebCameraManager()
        {
            // The states are created before State is assigned, otherwise IdleState would still be
            // null; the initial state is set without calling Enter.
            CreateStates();
            State = IdleState;

            ChangeLockMarker = new object();
        }

        public IWebcamState State { get; private set; }

        private void CreateStates()
        {
            IdleState = new IdleState(this);
            PictureReadyState = new PictureReadyState(this);
            PreviewState = new PreviewState(this);
            TimeoutState = new TimeoutState(this);
        }

        public void ChangeState(IWebcamState newState)
        {
            // Allowed moves are Idle to Preview, Preview to Timeout or Idle, Timeout to Preview,
            // PictureReady or Idle, and PictureReady to Preview or Idle. For example, StartTimeout
            // while idle asks for Idle to Timeout, which is not listed, so nothing happens.
            if (State is IdleState && newState is PreviewState ||
                State is PreviewState && (newState is TimeoutState || newState is IdleState) ||
                State is TimeoutState && (newState is PreviewState || newState is PictureReadyState || newState is IdleState) ||
                State is PictureReadyState && (newState is PreviewState || newState is IdleState))
            {
                if (State != newState)
                {
                    if (State != null)
                    {
                        try
                        {
                            // A failing Exit is swallowed and the switch still goes ahead.
                            State.Exit();
                        }
                        catch
                        {
                            //do nothing
                        }
                    }
                    State = newState;
                    try
                    {
                        State.Enter();
                    }
                    catch
                    {
                        //do nothing
                    }
                }
            }
        }

        public void Start()
        {
            // What starting does depends on the current state's StartShooting.
            State.StartShooting();
        }

        public void CreateUi()
        {
            Ui = new WpfInterface();
        }

        public void SubscribeToUi()
        {
            Ui.Failed += FailHandler;
            Ui.StartTimeout += StartTimeoutHandler;
            Ui.CancelTimeout += CancelTimeoutHandler;
            Ui.Retry += RetryHandler;
            Ui.Closed += CloseHandler;
            Ui.PictureAccepted += PictureAcceptedHandler;
        }

        public void UnsubscribeFromUi()
        {
            Ui.Failed -= FailHandler;
            Ui.StartTimeout -= StartTimeoutHandler;
            Ui.CancelTimeout -= CancelTimeoutHandler;
            Ui.Retry -= RetryHandler;
            Ui.Closed -= CloseHandler;
            Ui.PictureAccepted -= PictureAcceptedHandler;

        }

        #region EventHandlers

        protected virtual void FailHandler()
        {
            // The UI is closed before the lock is taken, so the windows are gone by the time Idle
            // is entered.
            Ui.Close();
            lock (ChangeLockMarker)
            {
                ChangeState(IdleState);
            }
        }

        protected virtual void StartTimeoutHandler()
        {
            lock (ChangeLockMarker)
            {
                ChangeState(TimeoutState);
            }
        }

        protected virtual void CancelTimeoutHandler()
        {
            lock (ChangeLockMarker)
            {
                ChangeState(PreviewState);
            }
        }

        protected virtual void RetryHandler()
        {
            lock (ChangeLockMarker)
            {
                ChangeState(PreviewState);
            }
        }

        protected virtual void CloseHandler()
        {
            lock (ChangeLockMarker)
            {
                ChangeState(IdleState);
            }
        }

        protected virtual void PictureAcceptedHandler(MImage image, FileTitle title)
        {
            Ui.Close();
            lock (ChangeLockMarker)
            {
                ChangeState(IdleState);
            }

            // The image is converted at the display DPI from MeasuresProvider and opened in the
            // editor only after the manager is back in Idle.
            var editorOpenCommand = new EditorOpenCommand(image.ToBitmapSource(MeasuresProvider.DpiX, MeasuresProvider.DpiY), title, new Int32Rect(0,0,0,0));
            editorOpenCommand.Execute();
        }
        #endregion

        #region States
        public IWebcamState IdleState { get; private set; }

        public IWebcamState PictureReadyState { get; private set; }

        public IWebcamState PreviewState { get; private set; }

        public IWebcamState TimeoutState { get; private set; }

        #endregion
    }
}
