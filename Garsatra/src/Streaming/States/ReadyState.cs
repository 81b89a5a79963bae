using Garsatra.Streaming.UI;

namespace Garsatra.Streaming.States
{
    class ReadyState : Garsatra.Streaming.States.State
    {
        public ReadyState(StreamingManager manager) : base(manager)
        {

        }

        public override void ShowWindow()
        {

        }

        public override void Enter()
        {
            // Each entry builds a new UIManager, which replaces the previous one on the manager.
            controller.uiManager = new UIManager();
            controller.uiManager.ShowWindows();
            controller.uiManager.SetAbleChange();
        }

        public override void Exit()
        {
            // This locks changes on the UIManager that Enter created.
            controller.uiManager.SetDisableChange();
        }
    }
}
