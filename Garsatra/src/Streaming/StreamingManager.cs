using System;
using System.Linq;
using Garsatra.RecordVideo;
using Core.Common.Streaming;
using Core.Data.Logger;
using Garsatra.Streaming.UI;
using Garsatra.Streaming.States;
using System.Threading;

namespace Garsatra.Streaming
{
    class StreamingManager
    {
        /// <summary>
        /// These three share one instance each for the whole process. Each is built with Instance,
        /// so reading one first creates the singleton.
        /// </summary>
        public static State StreamingState = new Garsatra.Streaming.States.WorkingState(Instance);
        public static State IdleState = new Garsatra.Streaming.States.IdleState(Instance);
        public static State ReadyState = new Garsatra.Streaming.States.ReadyState(Instance);

        /// <summary>
        /// This must stay below IdleState: static fields initialize in textual order, so moving it
        /// up would leave it null. IdleState.Enter is not run for this starting state.
        /// </summary>
        private static State currentState = Garsatra.Streaming.StreamingManager.IdleState;
        private Garsatra.RecordVideo.RecordVideo _recVideo = null;

        public UIManager uiManager = new UIManager();
 
        private StreamingManager() { }

        /// <summary>
        /// The explicit static constructor delays creating the instance until Instance is first
        /// read.
        /// </summary>
        private class Nested
        {
            static Nested() { }
            internal static readonly StreamingManager instance = new StreamingManager();
        }

        public static StreamingManager Instance { get { return Nested.instance; } }

        public void StartActions()
        {
            try
            {
                // Clearing old recordings runs on a pool thread so the caller is not blocked. Its
                // errors are only logged.
                ThreadPool.QueueUserWorkItem(obj =>
                {
                    try
                    {
                        RecordFolder.CleanRecordFolder();

                    }
                    catch (Exception ex)
                    {
                        LogManager.WriteExceptionToLog("StreamingManager.StartActions[inner]", ex);
                    }
                });
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog("StreamingManager.StartActions", ex);
            }
        }

        public void ShowStreamWindow()
        {            
            // Cleanup is queued on every call, even when the early return below skips opening a
            // window.
            this.StartActions();
            //sometimes user switch 2 times (fast) from option "Screen stream" to option "Last action" or "All in one"           
            if (this._recVideo != null && this._recVideo.Opened == true) return;
            this._recVideo = new Garsatra.RecordVideo.RecordVideo();
            this._recVideo.Show();
        }

        public void SwitchToState(State newState)
        {
            // Exit of the old state always runs before Enter of the new one. The null check covers
            // currentState having no value.
            currentState?.Exit();
            currentState = newState;
            newState.Enter();
        }
    }
}
