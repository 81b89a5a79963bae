namespace Garsatra.Streaming.States
{
    class IdleState : Garsatra.Streaming.States.State
    {
        public IdleState(StreamingManager manager) : base(manager)
        {

        }

        public override void ShowWindow()
        {
            // Showing the window from idle only moves to ReadyState, whose Enter opens the
            // windows.
            controller.SwitchToState(Garsatra.Streaming.StreamingManager.ReadyState);
        }

        public override void Enter()
        {
            // Entering idle closes the stream windows that ReadyState opened.
            controller.uiManager.CloseWindows();
        }

        public override void Exit()
        {

        }
    }
}
