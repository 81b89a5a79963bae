using Garsatra.Infrastructure.Commands.Base;

namespace Garsatra.Infrastructure.Commands
{
    /// <summary>
    /// Represents a command that adds contents and functional to ShotCommand.
    /// </summary>
    public abstract class ScreenshotDecorator : ShotCommand
    {                                
        /// <summary>
        /// Reference to wrapped command.
        /// </summary>
        private readonly ShotCommand _wrappedshotCommand;

        /// <summary>
        /// Accepts result of wrapped command execution.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected abstract void HandleShotFinished(object sender, ScreenshotFinishedEventArgs e);

        /// <summary>
        /// Initailizes an instance of <see cref="ScreenshotDecorator"/> class.
        /// </summary>
        /// <param name="shotCommand">Instance of screenshot command to warp.</param>
        protected ScreenshotDecorator(ShotCommand shotCommand)
        {
            _wrappedshotCommand = shotCommand;
        }

        protected override void ImplementCommand()
        {
            if (_wrappedshotCommand != null)
            {
                _wrappedshotCommand.CommandFinished += ShotFinished;
                _wrappedshotCommand.Execute();
            }
        }
        
        private void ShotFinished(object sender, CommandFinishedEventArgs e)
        {
            if (_wrappedshotCommand != null)
            {
                _wrappedshotCommand.CommandFinished -= ShotFinished;
                HandleShotFinished(sender, e as ScreenshotFinishedEventArgs);
            }

            RaiseCommandFinished();
        }
    }
}
