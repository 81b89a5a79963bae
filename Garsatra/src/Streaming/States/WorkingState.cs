namespace Garsatra.Streaming.States
{
    class WorkingState : Garsatra.Streaming.States.State
    {
        public WorkingState(StreamingManager manager) : base(manager)
        {

        }

        /// <summary>
        /// Working state takes no action when asked to show the window, and none on Enter or Exit.
        /// </summary>
        public override void ShowWindow()
        {
        }

        public override void Enter()
        {

        }

        public override void Exit()
        {

        }
    }
}
