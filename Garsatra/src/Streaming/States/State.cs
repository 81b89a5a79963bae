namespace Garsatra.Streaming.States
{
    abstract class State
    {
        /// <summary>
        /// All states share the singleton manager passed in here.
        /// </summary>
        protected StreamingManager controller;
        abstract public void ShowWindow();
        abstract public void Enter();
        abstract public void Exit();
        public State(StreamingManager theController)
        {
            controller = theController;
        }
    }
}
