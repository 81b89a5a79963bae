using Garsatra.Infrastructure.Commands.Base;

namespace Garsatra.Infrastructure.Commands
{
    /// <summary>
    /// A base class to all screenshot commands.
    /// </summary>
    public abstract class ShotCommand : MainCommand
    {
    }
}
